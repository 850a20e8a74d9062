/*
 * A touch button backed by a BoxCollider. It turns raycast Enter, End and Out events into
 * ButtonEvents published to its subscribers. A touch arms the button when it begins on it, and a
 * Click fires only when that same touch ends. A static lastClicked tracks the focused button: when
 * another noticable button is clicked, the previous one loses its pending touch and receives
 * FocusOut.
 */
using UnityEngine;
using BriteVel;
using Input = BriteVel.Input;

public class ScreenButton : ScreenTouchReceiver {

    public enum ButtonEvent { Touch, Out, Click, FocusOut}

    private BoxCollider boxCollider;
    private PublisherMass<ButtonEvent> publisher = new PublisherMass<ButtonEvent>();
    /// <summary>
    /// Shared by all ScreenButtons. Only buttons with isNoticable set ever become it.
    /// </summary>
    private static ScreenButton lastClicked;

    private Feedback feedback;
    bool isNoticable = true;
    /// <summary>
    /// int.MinValue means no armed touch. Otherwise it holds the UniqID of the touch that began on
    /// this button.
    /// </summary>
    int currentTouchId = int.MinValue;

    /// <summary>
    /// The collider is sized to worldSize and centred on the button. The label is centred text in
    /// the FontAwsome font, assigned to the UI view and parented to the button.
    /// </summary>
    public static ScreenButton BuildTextButton(string text, Vector2 worldSize)
    {
        var btn = MonoCached.Build<ScreenButton>();
        btn.SetBound(worldSize, Vector2.zero);
        // Sets the global default ortho size from the UI view before the label's settings are
        // created.
        FontGenerator.Settings.DefaultOrthoSize = Viewport<ViewUI>.View.OrthoSize;
        FontGenerator.Settings settingText = new FontGenerator.Settings(text, 1.5f);
        settingText.anchor = new Vector2(0.5f, 0.5f);
        var textGenerator = FontGeneratorDynamic.Build<FontType.FontAwsome>(settingText);
        Viewport<ViewUI>.AssignToView(textGenerator.gameObject);
        btn.AddChild(textGenerator.selfTransform);

        return btn;
    }

    protected override void Awake()
    {
        base.Awake();
        boxCollider = GetComponent<BoxCollider>();
        // Reuses an existing BoxCollider if one is present. SetBound and Activate use this field,
        // so they must run after Awake.
        if (!boxCollider)
        {
            boxCollider  =  gameObject.AddComponent<BoxCollider>();
        }
        
    }

    public void SetBound(Vector2 size, Vector2 center)
    {
        boxCollider.center = center;
        boxCollider.size = size;
    }

    public void SetBound(Bounds bounds)
    {
        SetBound(bounds.size, bounds.center);
    }

    public void Subscribe<T>(ISubscriber<ButtonEvent, T> subscriber, T eventId)
    {
        publisher.Add(subscriber, eventId);
    }

    public void SubscribeDataOnly(ISubscriberDataOnly<ButtonEvent> subscriber)
    {
        publisher.Add(subscriber);
    }

    /// <summary>
    /// Wraps the callback so that only Click events reach it.
    /// </summary>
    public void SubscribeOnClick(System.Action callback)
    {
        publisher.Add(new ListenerClick(callback));
    }

    public void SubscribeAdd(System.Action<ButtonEvent> callback)
    {
        publisher.Add(new Listener(callback));
    }

    public void UnSubscribeAll()
    {
        publisher.Clear();
    }

    

    public void UnSubscribeDataOnly(ISubscriberDataOnly<ButtonEvent> subscriber)
    {
        publisher.Remove(subscriber);
    }

    /// <summary>
    /// Toggles the BoxCollider that SetBound sizes.
    /// </summary>
    public void Activate(bool value)
    {
        boxCollider.enabled = value;
    }

    public override FeedbackData ScreenTouchRaycastEvent(ScreenTouchRaycaster.RaycastData raycastData, ref Input.ScreenTouchData touchData)
    {
        switch (raycastData.RaycastEvent)
        {
            case ScreenTouchRaycaster.RaycastEvent.Enter:
                var touch = touchData[raycastData.touchIndex];
                {
                    // Only a touch in its Began phase arms the button, so a finger sliding onto it
                    // does not.
                    if (touch.Phase == Input.ScreenTouchPhase.Began)
                    {
                        currentTouchId = touch.UniqID;
                        publisher.Send(ButtonEvent.Touch);
                    }

                } break;

            case ScreenTouchRaycaster.RaycastEvent.End:
                var touchEnd = touchData[raycastData.touchIndex];
                {
                    // Example: touch 7 begins here and then touch 8 ends here, so nothing happens.
                    // If touch 7 ends here, Click runs.
                    if (currentTouchId == touchEnd.UniqID)
                    {
                        Click();
                    }
                } break;

            case ScreenTouchRaycaster.RaycastEvent.Out:
                // Out publishes Out but leaves currentTouchId armed.
                publisher.Send(ButtonEvent.Out); break;
        }

        // Returns whatever feedback SetFeedback stored, which is null until it is called.
        return new FeedbackData(feedback, false);
    }

    void ClearTouchData()
    {
        currentTouchId = int.MinValue;
    }

    public void Click()
    {
        if (isNoticable)
        {
            // The previously focused button is disarmed and sent FocusOut before this one takes
            // focus.
            if(lastClicked != null && lastClicked != this)
            {
                lastClicked.ClearTouchData();
                lastClicked.publisher.Send(ButtonEvent.FocusOut);
            }

            lastClicked = this;
        }

        // Disarming here stops a later End with the same touch from clicking again. This also
        // covers Click when it is called directly.
        ClearTouchData();
        publisher.Send(ButtonEvent.Click);
    }

    public void SetFeedback(Feedback feedback)
    {
        this.feedback = feedback;
    }

    public void SetIsNoticable(bool value)
    {
        isNoticable = value;
    }

    void OnDestroy()
    {
        // Drops the static reference so it never points at a destroyed button.
        if(lastClicked == this)
        {
            lastClicked = null;
        }
    }

    public class Listener : ISubscriberDataOnly<ButtonEvent>
    {
        System.Action<ButtonEvent> action;
        public Listener(System.Action<ButtonEvent> action)
        {
            this.action = action;
        }

        void ISubscriberDataOnly<ButtonEvent>.Event(ButtonEvent eventData)
        {
            action(eventData);
        }
    }

    public struct ListenerClick : ISubscriberDataOnly<ButtonEvent>
    {
        System.Action action;
        public ListenerClick(System.Action action)
        {
            this.action = action;
        }

        void ISubscriberDataOnly<ButtonEvent>.Event(ButtonEvent eventData)
        {
            // Every event other than Click is ignored.
            switch (eventData)
            {
                case ButtonEvent.Click:
                    action();
                    break;
                default:
                    return;
            }
        }
    }
}
