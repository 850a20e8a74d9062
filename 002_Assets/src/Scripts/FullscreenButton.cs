/*
 * Creates a screen-sized touch receiver that turns a short tap into a position event and forwards
 * every raw touch it receives to a second event. Build creates the object, Awake sizes its
 * collider and puts it in the UI view, and Activate shows it only while at least one locker holds
 * it. Subscribers register for either the Vector2 tap stream or the raw touch stream through the
 * paired Add and Remove methods. Listener converts tap points from UI space into game-view space.
 */
using BriteVel;
using UnityEngine;

namespace MGUI
{
    public class FullscreenButton : ScreenTouchReceiver
    {
        PublisherMass<Vector2> btnEvent = new PublisherMass<Vector2>();
        PublisherMass<BriteVel.Input.ScreenTouch> btnTouchEvent = new PublisherMass<BriteVel.Input.ScreenTouch>();
        float layerZ;
        int layer;

        Feedback touchFeedBack;
        /// <summary>
        /// int.MinValue means no touch is being tracked; the value is not cleared after a touch
        /// ends.
        /// </summary>
        int currentTouchId = int.MinValue;

        public static FullscreenButton Build(ViewUI.Layers layer, float layerZ)
        {
            return Build(layer, layerZ, false);
        }
        public static FullscreenButton Build(ViewUI.Layers layer, float layerZ, bool isTransparent)
        {
            // Unity runs Awake inside AddComponent, before layer, layerZ and touchFeedBack are set
            // below, so Awake must not rely on them.
            FullscreenButton button = new GameObject().AddComponent<FullscreenButton>();
            button.layer = (int)layer;
            button.layerZ = layerZ;
            if (isTransparent)
            {
                // The feedback chosen here is returned with every raycast event this button
                // handles.
                button.touchFeedBack = Feedback.Continue;
            }
            else
            {
                button.touchFeedBack = Feedback.BreakAll;
            }
            return button;
        }

        protected override void Awake()
        {
            base.Awake();
            // The collider is sized from the game view's full viewport in world units.
            var bound = Viewport<ViewGame>.ViewportSizeToWorld(new Vector2(1, 1));
            BoxCollider box = gameObject.AddComponent<BoxCollider>();
            gameObject.name = this.GetType().ToString();
            box.size = bound;
            Viewport<ViewUI>.AssignToView(gameObject, true);
        }

        public override ScreenTouchReceiver.FeedbackData ScreenTouchRaycastEvent(ScreenTouchRaycaster.RaycastData raycastData,
           ref BriteVel.Input.ScreenTouchData touchData)
        {
            var fb = new ScreenTouchReceiver.FeedbackData(touchFeedBack, false);
            switch (raycastData.RaycastEvent)
            {
                case ScreenTouchRaycaster.RaycastEvent.Enter:
                    // Only a touch that begins on the button is tracked; a touch that slides in
                    // after starting elsewhere is not.
                    if (touchData[raycastData.touchIndex].Phase == BriteVel.Input.ScreenTouchPhase.Began)
                    {
                        currentTouchId = touchData[raycastData.touchIndex].UniqID;
                    }
                    break;
                case ScreenTouchRaycaster.RaycastEvent.End:
                    var touch = touchData[raycastData.touchIndex];
                    if (currentTouchId == touch.UniqID)
                    {
                        // A squared distance under 0.01 means the touch moved less than 0.1 world
                        // units from its start, so it counts as a tap.
                        if (touch.PositionDeltaFromStart.sqrMagnitude < 0.01f)
                        {
                            PublishPoint(touch.Position);
                        }
                    }
                    break;
            }
            // Sent for every event type, including those that publish no tap.
            btnTouchEvent.Send(touchData[raycastData.touchIndex]);
            return fb;
        }

        public class Listener : ISubscriberDataOnly<Vector2>
        {
            System.Action<Vector2> action;
            public Listener(System.Action<Vector2> action)
            {
                this.action = action;
            }
            void ISubscriberDataOnly<Vector2>.Event(Vector2 eventData)
            {
                // Maps the published UI-space point to viewport coordinates and then into the game
                // view's world space before calling the action.
                var vp = Viewport<ViewUI>.WorldToViewport(eventData);
                action(Viewport<ViewGame>.ViewportToWorld(vp, 4));
            }
        }

        public void SubscriberDataOnlyAdd(ISubscriberDataOnly<Vector2> subscriber)
        {
            btnEvent.Add(subscriber);
        }
        public void SubscriberDataOnlyRemove(ISubscriberDataOnly<Vector2> subscriber)
        {
            btnEvent.Remove(subscriber);
        }

        public void SubscriberDataOnlyAdd(ISubscriberDataOnly<BriteVel.Input.ScreenTouch> subscriber)
        {
            btnTouchEvent.Add(subscriber);
        }

        public void SubscriberDataOnlyRemove(ISubscriberDataOnly<BriteVel.Input.ScreenTouch> subscriber)
        {
            btnTouchEvent.Remove(subscriber);
        }

        System.Collections.Generic.HashSet<object> lockSet = new System.Collections.Generic.HashSet<object>();
        /// <summary>
        /// Lockers are counted by identity in a set, so the button stays up until every distinct
        /// locker releases it. For example, A and B activate, A releases and the button stays
        /// visible, then B releases and it hides.
        /// </summary>
        public void Activate(bool value, object locker)
        {
            if (value)
            {
                // Only the first locker shows the button and repositions it at the viewport centre
                // at layerZ.
                if (lockSet.Count == 0)
                {
                    gameObject.SetActive(true);
                    Viewport<ViewUI>.SetObjectViewPos(this, new Vector3(0.5f, 0.5f, layerZ), layer);
                }
                lockSet.Add(locker);
            }
            else
            {
                lockSet.Remove(locker);
            }

            // Releasing a locker that was never added still hides the button when the set is
            // empty.
            if (lockSet.Count == 0)
            {
                gameObject.SetActive(false);
            }
        }

        private void PublishPoint(Vector2 pos)
        {

            btnEvent.Send(pos);
        }
    }
}
