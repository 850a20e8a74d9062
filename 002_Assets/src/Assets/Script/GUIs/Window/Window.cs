/*
 * A Window is a scene singleton keyed by WindowID that slides horizontally on and off a canvas
 * 2560 units wide, and all windows share a static stack. Showing a window slides the current top
 * window aside with ToStack, activates and pushes itself, sets the navigation label and slides in.
 * ShowPreviousWindow pops and hides the top and brings back the one beneath, or hides the
 * background and navigation panel when none is left. Every move goes through Animate, which
 * ignores a repeat of the current event, notifies subscribers and restarts the slide coroutine.
 * When a slide ends, ToStack and Hide deactivate the window and animation-end subscribers receive
 * the window and event.
 */
namespace MaisonGUI {
	using UnityEngine;
	using UnityEngine.UI;

	using System.Collections;
	using System.Collections.Generic;

	using BriteVel;

	public class Window : SceneSingeltonDic<Window, WindowID> {
		/// <summary>
		/// Static and shared by all windows; the top entry is the window currently in front.
		/// </summary>
		static Stack<Window> windowStack = new Stack<Window>();

		public enum Event {
			NONE,
			FromStack,
			Show,
			ToStack,
			Hide,
		}

		[System.Runtime.InteropServices.StructLayout( System.Runtime.InteropServices.LayoutKind.Sequential, Size = 1 )]
		public struct AnimEvent {

			public AnimEvent(Window window, Event windowEvent) {
				this.windowEvent = windowEvent;
				this.window = window;
			}

			public Window window { get; private set; }
			public Event windowEvent { get; private set; }
		}

		/// <summary>
		/// Horizontal offset that puts a window fully off screen, to the right when positive and to
		/// the left when negative.
		/// </summary>
		private const float CANVAS_SIZE = 2560.0f;

		[SerializeField] private WindowID id;
		[SerializeField] private BackgroundID backgroundID;

		protected override WindowID Key { get { return id; } }

		/// <summary>
		/// Last event animated; Animate drops a request equal to it, and Show() uses it to skip
		/// showing twice.
		/// </summary>
		private Event currentEvent = Event.NONE;

		private Coroutine curAnimation = null;
		/// <summary>
		/// A field rather than a local, so ForceToFinishAnimation can set it to 1 and end the
		/// running slide loop on its next check.
		/// </summary>
		private float t;

		private PublisherMass<Event> publisher = new PublisherMass<Event>();
		private PublisherMass<AnimEvent> publisherAnimationEnd = new PublisherMass<AnimEvent>();

		protected virtual void Start() {
			CanvasLayers.AddToLayer( CanvasLayers.Layer.Window, this );

			// Starts inactive and parked off screen to the right, which is where the Show slide
			// begins.
			gameObject.SetActive( false );
			transform.GetComponent<RectTransform>().localPosition = new Vector3( CANVAS_SIZE, 0 );
		}

		protected void Show( Event eventType ) {

			// if the stack is exist, let it hide
			if ( windowStack.Count > 0 ) {
				// The previous top only slides aside and stays on the stack, so ShowPreviousWindow
				// can return to it.
				windowStack.Peek().ToStack();
			}

			// initialize
			gameObject.SetActive( true );
			// Last sibling draws above the other windows in the same layer.
			selfTransform.SetAsLastSibling();

			// push stack
			windowStack.Push( this );

			// set the label from the window id
			WindowNaviPanel.SetLabel( Key.ToString() );

			Animate( eventType );
		}

		public static Window WindowShow(WindowID id)
		{
			var ins = SceneSingeltonDic<Window, WindowID>.Get(id);
			ins.Show();
			return ins;
		}

		public static Window WindowShowInstantly( WindowID id ) {
			var win = WindowShow ( id );

			// Enumerates the whole stack, the new window included, and sets each t to 1 so every
			// running slide ends on its next step.
			foreach ( var window in windowStack ) {
				window.ForceToFinishAnimation();
			}

			return win;
		}

		private void Animate( Event eventType ) {

			// It shouldn't retrun the animation when the window is already shown.
			if ( gameObject.activeSelf && currentEvent != eventType ) {
				currentEvent = eventType;

				// send the message to the observer
				publisher.Send( eventType );

				// check if some animationg deprived the screen or not
				if ( curAnimation != null ) {
					// Stopping the old slide keeps two coroutines from moving the same rect at
					// once.
					StopCoroutine( curAnimation );
				}

				curAnimation = StartCoroutine( Anim( eventType ) );
			}
		}

		private IEnumerator<float> Anim( Event animType ) {

			RectTransform rectTransform = GetComponent<RectTransform>();

			t = 0;

			float from = CANVAS_SIZE;
			float to = 0;

			// Ranges: Show 2560 to 0, Hide 0 to 2560, ToStack 0 to -2560, FromStack -2560 to 0.
			switch ( animType ) {
				case Event.Show :
				// param from and to already set to default
				break;

				case Event.Hide :
				to = from;
				from = 0;
				break;

				case Event.ToStack :
				to = -from;
				from = 0;
				break;

				case Event.FromStack :
				to = 0;
				from = -from;
				break;
			}

			rectTransform.localPosition = new Vector3 (from, 0, 0);

			while ( t < 1.0f ) {

				// While the time scale is 0 the slide holds its position but the coroutine keeps
				// yielding.
				if(Time.timeScale > 0) {
					float x = Mathf.Lerp( from, to, t );
					// Easing toward 1.025 lets t pass 1 in finite time; at 60 fps the step is 0.1,
					// so t goes 0, 0.1025, 0.195 and so on. Lerp clamps its factor, so a frame
					// with deltaTime of 1/6 or more jumps t straight to 1.025.
					t = Mathf.Lerp( t, 1.025f, Time.deltaTime * 6.0f );	
					rectTransform.localPosition = new Vector3( x, 0, 0 );
				}
				yield return t;
			}

			// x lags t, so the final position is set exactly.
			rectTransform.localPosition = new Vector3( to, 0, 0 );

			switch ( animType ) {
				case Event.ToStack :
				case Event.Hide :
				gameObject.SetActive( false );
				break;
			}

			// Cleared before OnAnimationEnd so handlers see no slide running.
			curAnimation = null;
			OnAnimationEnd( animType );
		}

		private void ForceToFinishAnimation() {
			t = 1;
		}

		public virtual void Show() {
			if( currentEvent != Event.Show ) {
				Show ( Event.Show );
				//background show here
				Background.Show( backgroundID );
			}
		}

		protected virtual void FromStack() {
			Show ( Event.FromStack );

			Background.Show( backgroundID );
		}

		public virtual void ToStack() {
			Animate ( Event.ToStack );
		}

		public virtual void Hide() {
			Animate ( Event.Hide );
		}

		protected virtual void OnAnimationEnd( Event animType ) {
			
			publisherAnimationEnd.Send( new AnimEvent(this, animType) );
		}

		public void Close() {
			Hide();
			// Only this window is hidden; windows under it get no FromStack and the background is
			// left as it is.
			windowStack.Clear();
		}

		public static void ShowPreviousWindow() {
			if ( windowStack.Count > 0 ) {
				// Example: stack Map, Shop with Shop on top; Shop is popped and hidden, then Map
				// is popped and FromStack pushes it back through Show.
				windowStack.Pop().Hide();
			}

			if ( windowStack.Count > 0 ) {
				windowStack.Pop().FromStack();
			}
			else {
				Background.Hide();
				WindowNaviPanel.Hide();
			}
		}

		// Publisher
		public void Subscribe( ISubscriberDataOnly<Event> subscriber ) {
			publisher.Add( subscriber );
		}
			
		public void SubscriberRemove( object subscriber ) {

			publisher.Remove( subscriber );
		}

		public void SubscribeAnim( ISubscriberDataOnly<AnimEvent> subscriber ) {
			publisherAnimationEnd.Add( subscriber );
		}
			
		public void SubscriberRemoveAnim( object subscriber ) {

			publisherAnimationEnd.Remove( subscriber );
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			publisher = null;
			// A new stack keeps windows from a destroyed scene from being reached through the
			// static field.
			windowStack = new Stack<Window> ();
		}

	}
}
