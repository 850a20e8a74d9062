/*
 * Base for popups that show one at a time from a shared static queue. Enqueue adds an id. If
 * nothing is showing and the queue was empty, it turns on the screen blocker and dim background
 * and shows the next popup. Each popup waits its optional delay and slides in from below. On Close
 * it calls ShowNext, which pulls the following id. When the queue is empty, the state goes back to
 * Hidden and the blocker and background are turned off. Subscribers receive Show, OnShowAnimEnd
 * and Hidden events for each popup id.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BriteVel;

namespace MaisonGUI
{
	public abstract class Popup : SceneSingeltonDic<Popup, PopupID>
	{
		public struct EventData
		{
			public State state;
			public Popup popup;

			public EventData(State state, Popup popup)
			{
				this.state = state;
				this.popup = popup;
			}
		}

		public enum State
		{
			None,
			Hidden,
			Show,
			OnShowAnimEnd
		}

		private static ScreenBlocker blocker;

		/// <summary>
		/// Static and shared by all popups. Hidden means nothing is showing, Show means the queue
		/// is being worked through, and None is set after the last singleton is destroyed.
		/// </summary>
		private static State state = State.Hidden;
		private static Queue<PopupID> showQueue = new Queue<PopupID>();
		private static PopupBG bg;
		private PublisherMass<EventData> publisher = new PublisherMass<EventData>();

		protected float delay;

		protected abstract override PopupID Key { get; }

		protected abstract void Show();

		protected override void Awake()
		{
			base.Awake();
			CanvasLayers.AddToLayer(CanvasLayers.Layer.Popup, this);
			gameObject.SetActive(false);
		}


		protected static void Enqueue(PopupID id)
		{
			Popup.showQueue.Enqueue(id);
			// In the Show state the id only waits in the queue. The current popup's Close calls
			// ShowNext, which will dequeue it.
			switch (Popup.state)
			{
				case State.Hidden:
					{
						// A count below 2 means the id just added is alone in the queue.
						if (Popup.showQueue.Count < 2)
						{
							Popup.Activate(true);
							Popup.SwitchState(State.Show);
							Popup.ShowNext();
						}
						break;
					}
			}
		}

		private static void Activate(bool value)
		{
			if (value)
				blocker.Activate<ViewUI>(5, 1f);
			else
				blocker.SetActive(false);
			Popup.BackgroundActive(value);
		}

		protected static void ShowNext()
		{
			if (Popup.showQueue.Count > 0)
			{
				Popup popup = SceneSingeltonDic<Popup, PopupID>.Get(Popup.showQueue.Dequeue());
				// Pause is called with this popup here, and Close calls Resume with the same
				// popup.
				TimeManager.Pause(popup);
				popup.gameObject.SetActive(true);
				// A positive delay first runs the Delay coroutine, which starts the slide-in
				// afterwards. Otherwise the slide-in starts at once.
				if (popup.delay > 0f)
					popup.StartCoroutine(popup.Delay());
				else
					popup.StartCoroutine(popup.Animate());
			}
			else
				Popup.SwitchState(State.Hidden);
		}

		private static void BackgroundActive(bool value)
		{
			Popup.bg.Active(value);
		}

		private static void SwitchState(State nextState)
		{
			Popup.state = nextState;
			switch (nextState)
			{
				case State.Hidden:
					{
						Popup.Activate(false);
						break;
					}
			}
		}

		public void ForceToClose()
		{
			// Only an active popup is closed, so an inactive one neither sends a Hidden event nor
			// advances the queue.
			if (gameObject.activeSelf)
				Close();
		}

		protected void Close()
		{
			gameObject.SetActive(false);
			// The Hidden event goes out before ShowNext, so subscribers see this popup close
			// before the next one opens.
			publisher.Send(new EventData(State.Hidden, this));
			StopAllCoroutines();
			TimeManager.Resume(this);
			Popup.ShowNext();
		}

		#region SingletonEvents
		protected override void SingletonEvent(SingleEvent  singletonEvent)
		{
			base.SingletonEvent(singletonEvent);
			switch (singletonEvent)
			{
				case SingleEvent.FirstCreated: this.SingletonFirstCreated(); break;
				case SingleEvent.LastDestryed: this.SingletonLastDestroyed(); break;
			}
		}

		private void SingletonFirstCreated()
		{
			// The blocker and background are built once, when the first popup singleton appears,
			// and are shared by all popups.
			Popup.blocker = ScreenBlocker.BuildScreenBlocker();
			Popup.bg = new GameObject("popupBg").AddComponent<PopupBG>();
			CanvasLayers.AddToLayer(CanvasLayers.Layer.Popup, Popup.bg);
			// Making it the first sibling in the layer puts the dim background behind the popups.
			Popup.bg.transform.SetAsFirstSibling();
			Popup.SwitchState(State.Hidden);
		}

		private void SingletonLastDestroyed()
		{
			Popup.bg = null;
			// The static queue is reset so that ids queued in a destroyed scene do not carry over.
			Popup.showQueue = new Queue<PopupID>();
			publisher.Clear();
			Popup.SwitchState(State.None);
		}
		#endregion

		private IEnumerator Delay()
		{
			float t = 0f;
			while (t < delay)
			{
				// Advances by unscaled delta time. For example, a delay of 0.5 at 60 fps ends
				// after about 30 frames.
				t += TimeManagerUnscaled.UnScaledDeltaTime;
				yield return t;
			}
			StartCoroutine(Animate());
		}

		private IEnumerator Animate()
		{
			Show();
			publisher.Send(new EventData(State.Show, this));
			RectTransform rectTrans = GetComponent<RectTransform>();
			Vector2 from = new Vector2(0f, -256f);
			float t = 0f;
			while (t < 0.99f)
			{
				// Eases t toward 1 by a frame-scaled fraction of the remaining gap. At 60 fps the
				// fraction is 0.125, so t runs 0.125, 0.234 and so on, stopping above 0.99. The
				// position is then snapped from the 256-unit offset to exactly zero.
				t = Mathf.Lerp(t, 1f, TimeManagerUnscaled.UnScaledDeltaTime * 7.5f);
				rectTrans.anchoredPosition = Vector2.Lerp(from, Vector2.zero, t);
				yield return t;
			}
			rectTrans.anchoredPosition = Vector2.zero;
			OnShowEnd();
		}

		protected virtual void OnShowEnd()
		{
			publisher.Send(new EventData(State.OnShowAnimEnd, this));
		}

		public static void Subscribe(PopupID popupId, ISubscriber<EventData, PopupID> subscriber)
		{
			SceneSingeltonDic<Popup, PopupID>.Get(popupId).Subscribe(subscriber);
		}

		private void Subscribe(ISubscriber<EventData, PopupID> subscriber)
		{
			publisher.Add(subscriber, Key);
			// A subscriber added while the popup is already open gets an immediate Show event.
			if (gameObject.activeSelf)
				subscriber.Event(new EventData(State.Show, this), Key);
		}

		public static void UnSubscribe(PopupID popupId, ISubscriber<EventData, PopupID> subscriber)
		{
			SceneSingeltonDic<Popup, PopupID>.Get(popupId).publisher.Remove(subscriber);
		}
	}
}
