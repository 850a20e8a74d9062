namespace BriteVel
{
	// The listener side of the publishers: told the event's data.
	public interface ISubscriberDataOnly<T>
	{
		void Event(T eventData);
	}

	// A listener that is also told the key it subscribed with.
	public interface ISubscriber<T, E>
	{
		void Event(T eventData, E eventId);
	}
}
