/*
 * Scene singleton that shows a resource count, stars or endless tickets, with a matching icon,
 * animated in and out by the Interpolator on root. It runs a small state machine: SetResource
 * shows the new resource at once when nothing is visible, or otherwise plays the label out and
 * marks LabelChange. The Interpolator's callback to Event then applies nextResource and plays it
 * back in, or deactivates the object after Hide. nextResource holds the resource waiting behind an
 * out-animation and also blocks repeat requests for the same resource.
 */
namespace MaisonGUI
{
	using UnityEngine;
	using UnityEngine.UI;
	using BriteVel;

	public class SpecialResource : SceneSingelton<SpecialResource> , ISubscriber<float, bool>
	{
		public enum ResourceType
		{
			None,
			Stars,
			EndlessTicket,
		}

		public enum State : int
		{
			NONE,
			ShowUp,
			Hide,
			LabelChange,
		}

		[System.Serializable]
		public class Icon {
			public Sprite sprite;
			public Vector2 size;
		}

		[SerializeField] private GameObject root;
		[SerializeField] private Text resourceCount;
		[SerializeField] private Image resourceImage;

		[SerializeField] private Icon iconStar;
		[SerializeField] private Icon iconTicket;


		private ResourceType nextResource;

		private Interpolator interLabel;

		private State state;

		/// <summary>
		/// Reached through the subscription made in Awake; only LabelChange and Hide react, so a
		/// callback while in ShowUp or NONE does nothing.
		/// </summary>
		void ISubscriber<float, bool>.Event( float eventData, bool eventId )
		{
			switch (state) {
			case State.LabelChange:
				SetResourceInfo(nextResource);
				interLabel.invertDirection = false;
				interLabel.Play();
				state = State.ShowUp;
				break;
			case State.Hide:
				Deactivate();
				break;
			}
		}

		protected override void Awake()
		{
			base.Awake();

			interLabel = root.GetComponent<Interpolator>();
			interLabel.Subscribe( 1.0f, this, true );

			state = State.NONE;
			nextResource = ResourceType.None;
			// Starts inactive; the first SetResource activates it.
			Deactivate();
		}

		public static void Hide() {
			SpecialResource.instance.state = State.Hide;
			// Resetting to None lets a later request for the same resource pass the equality check
			// in SwitchLabel.
			SpecialResource.instance.nextResource = ResourceType.None;

			SpecialResource.instance.interLabel.invertDirection = true;
			SpecialResource.instance.interLabel.Play();
		}

		public static void SetResource( ResourceType resType ) {
			SpecialResource.instance.SwitchLabel( resType );
		}

		private void SwitchLabel( ResourceType resType ) {
		    // Activated before the early return, so even a repeated request makes the object
		    // visible.
		    gameObject.SetActive(true);
			// Requesting the resource already shown or pending starts no new animation.
			if (nextResource == resType) return;

			State prevState = state;

			// From NONE or Hide the info can be set and played in directly; while a label is shown
			// it must play out first, and Event finishes the swap.
			switch ( state ) {
				case State.NONE:
				case State.Hide:
				interLabel.invertDirection = false;
				SetResourceInfo(resType);
				state = State.ShowUp;
				break;

				default:
				state = State.LabelChange;
				interLabel.invertDirection = true;
				break;
			}

			nextResource = resType;

			// Play runs only when the state changes, e.g. a second switch during LabelChange just
			// updates nextResource without restarting the out-animation.
			if( prevState != state ) {
				interLabel.Play();
			}
		}

		private void Deactivate() {
			gameObject.SetActive( false );
		}

		private void SetResourceInfo( ResourceType resourceType )
		{
			// Star icon is the default, so None keeps the star icon and leaves the count text
			// unchanged.
			Icon icon = iconStar;
			switch ( resourceType ) {
				case ResourceType.Stars :
					resourceCount.text = House.UserDataQuestProgress.overAllStars.ToString();
				break;
				case ResourceType.EndlessTicket :
					icon = iconTicket;
					resourceCount.text = House.UserDataItem.GetItemCount(EldeVio.House.Item.UniqKey.EndlessTickets).ToString();
				break;
			}

			resourceImage.sprite = icon.sprite;
			// Each icon carries its own size, applied to the image rect.
			resourceImage.GetComponent<RectTransform>().sizeDelta = icon.size;
		}
	}
}
