namespace BriteVel
{
	// What a MonoProxy passes on from its MonoBehaviour to the plain object that listens to it.
	public enum MonoEvent
	{
		Update,
		Destroy,
	}

	public interface IMonoProxyListener
	{
		void ProxyEvent(MonoEvent monoEvent);
	}
}
