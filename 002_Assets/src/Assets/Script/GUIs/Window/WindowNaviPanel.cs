/*
 * Scene singleton for the back button and title label strip, using the same state machine as
 * SpecialResource. SwitchLabel plays the back button and label in from NONE or Hide; otherwise it
 * plays the label out and marks LabelChange. The label Interpolator's callback then applies
 * nextLabel and plays it in, or deactivates the panel after Hide, which plays both elements out.
 * Window.Show calls SetLabel each time a window is shown.
 */
namespace MaisonGUI {
	using UnityEngine;
	using UnityEngine.UI;


	using BriteVel;

	// This controls WindowNaviPanel
	public class WindowNaviPanel : SceneSingelton<WindowNaviPanel> , ISubscriber < float, WindowNaviPanel.Element > {
		[SerializeField] private Button backButton;
		[SerializeField] private Text label;

		private Interpolator interBackBtn;
		private Interpolator interLabel;

		private State state;

		private string nextLabel;

		public enum Element {
			BackButton,
			Label,
		}

		public enum State : int {
			NONE,
			ShowUp,
			Hide,
			LabelChange,
		}

		void ISubscriber<float, Element>.Event (float eventData, Element eventId)
		{
			// Only the label interpolator subscribes in Awake, so the label's callback alone
			// drives label swaps and deactivation.
			switch ( eventId ) {
			case Element.Label :
				switch ( state ) {
				case State.LabelChange :
					label.text = nextLabel;
					interLabel.invertDirection = false;
					interLabel.Play();
					state = State.ShowUp;
					break;
				case State.Hide :
					Deactivate();
					break;
				}
				break;
			}
		}

		protected override void Awake()
		{
			base.Awake();

			// The back button interpolator is only played, never subscribed, so it sends no
			// callbacks.
			interBackBtn = backButton.GetComponent<Interpolator>();

			interLabel = label.GetComponent<Interpolator>();
			interLabel.Subscribe( 1.0f, this, Element.Label );

			state = State.NONE;
			// Starts inactive; the first SetLabel activates it.
			Deactivate();
		}

		public static void Hide() {
			WindowNaviPanel.instance.state = State.Hide;
			WindowNaviPanel.instance.interBackBtn.invertDirection = true;
			WindowNaviPanel.instance.interBackBtn.Play();

			WindowNaviPanel.instance.interLabel.invertDirection = true;
			WindowNaviPanel.instance.interLabel.Play();
		}

		public static void SetLabel( string label ) {
			WindowNaviPanel.instance.SwitchLabel(label);
		}

		private void SwitchLabel( string labelText ) {
			labelText = string.Empty;

			gameObject.SetActive( true );

			State prevState = state;

			switch ( state ) {
			case State.NONE :
			case State.Hide :
				// Only the direction is set here; the label's Play happens below, since the state
				// changes to ShowUp.
				interLabel.invertDirection = false;	
				interBackBtn.invertDirection = false;
				interBackBtn.Play();
				label.text = labelText;
				state = State.ShowUp;
				break;

			default :
				// The label plays out first; Event applies nextLabel once it reports back.
				state = State.LabelChange;
				interLabel.invertDirection = true;
				break;
			}

			nextLabel = labelText;

			// Play runs only on a state change, e.g. a second switch while in LabelChange just
			// updates nextLabel.
			if( prevState != state ) {
				interLabel.Play();
			}
		}

		private void Deactivate() {
			gameObject.SetActive( false );
		}
	}
}
