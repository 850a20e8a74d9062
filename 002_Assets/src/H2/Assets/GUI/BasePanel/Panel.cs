/*
 * Keeps one instance per serialized PanelID through its scene-singleton dictionary base, so static
 * calls can reach a panel by ID, and tracks a single static active panel. Show hides whichever
 * other panel is active, turns this one on, resets its RectTransform and then notifies
 * subscribers; Hide notifies subscribers first and then turns the object off.
 */
using UnityEngine;

using BriteVel;

namespace MaisonGUI
{
	public class Panel
		: SceneSingeltonDic<Panel,PanelID>
	{
		public enum EventType
		{
			Show,
			FromStack,
			Hide,
		}

		[SerializeField]
		private PanelID panelType;
		public PanelID PanelType
		{
			get { return Key; }
		}

		public static Panel activePanel
		{
			get;
			private set;
		}

		private PublisherMass<EventType> publisher = new PublisherMass<EventType> ();

		protected override PanelID Key {
			get {
				return panelType;
			}
		}

		public static void Subscribe( PanelID panelId , ISubscriber<EventType , PanelID> subscriber )
		{
			Get ( panelId ).publisher.Add ( subscriber , panelId );
		}

		public static void UnSubscribe( PanelID panelId , ISubscriber<EventType , PanelID> subscriber )
		{
			Get ( panelId ).publisher.Remove ( subscriber );
		}

		public void Subscribe( ISubscriberDataOnly<EventType> subscriber )
		{
			publisher.Add ( subscriber );
		}

		public virtual void Show()
		{
			// Comparing against this stops a repeated Show from hiding and then re-showing the
			// same panel.
			if ( activePanel != null && activePanel != this )
			{
				activePanel.Hide ();
			}
			activePanel = this;
			gameObject.SetActive ( true );
			var rectTransform = GetComponent<RectTransform>();
			rectTransform.localPosition = Vector3.zero;
			// A zero local position together with a zero sizeDelta makes the rect match its anchor
			// area exactly.
			rectTransform.sizeDelta = Vector2.zero;

			publisher.Send ( EventType.Show );
		}

		public virtual void FromStack()
		{
			publisher.Send ( EventType.FromStack );
		}

		public virtual void Hide()
		{
			publisher.Send ( EventType.Hide );
			gameObject.SetActive ( false );
			activePanel = null;
		}

		public static Panel GetPanel( PanelID panelId )
		{
			return Get ( panelId );
		}

		public static void HideActivePanel()
		{
			if ( activePanel != null )
			{
				activePanel.Hide ();
			}
		}

		protected override void OnDestroy()
		{
			base.OnDestroy ();

			activePanel = null;
		}
	}
}
