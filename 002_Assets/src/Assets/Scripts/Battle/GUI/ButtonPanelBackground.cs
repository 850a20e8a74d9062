/*
 * Background for the button panel, placed in the UI view at horizontal centre, bottom edge, depth
 * 0.25. Awake subscribes it to BattleField phase events and InitBattle flags. Phase.First shows
 * the panel and IniFlags.All hides it, while other values leave it unchanged. The AddAsChild
 * helpers parent transforms under the scene instance, so that instance must exist first.
 */
using BriteVel;
using UnityEngine;

namespace Battle.GUI
{
    public class ButtonPanelBackground : SceneSingelton<ButtonPanelBackground>, ISubscriberDataOnly<BattleField.Phase>, ISubscriberDataOnly<InitBattle.IniFlags>
    {
        void ISubscriberDataOnly<BattleField.Phase>.Event(BattleField.Phase eventData)
        {
            switch(eventData)
            {
                case BattleField.Phase.First:
                    this.gameObject.SetActive(true);
                    break;
                case BattleField.Phase.Second:
                    // The second phase leaves the panel as it is.
                    break;
            }
        }

        void ISubscriberDataOnly<InitBattle.IniFlags>.Event(InitBattle.IniFlags initFlag)
        {
            switch(initFlag)
            {
                case InitBattle.IniFlags.All:
                    this.gameObject.SetActive(false);
                    break;
            }
        }

        protected override void Awake()
        {
            base.Awake();
            BattleField.AddSubscriber(this);
            InitBattle.SubscriberAdd(this);

            BriteVel.Viewport<ViewUI>.AssignToView(gameObject, true);
            BriteVel.Viewport<ViewUI>.SetObjectViewPos(this, new Vector3(0.5f, 0f, 0.25f), 8);
        }

        public static void AddAsChild(Transform child)
        {
            child.parent = ButtonPanelBackground.instance.selfTransform;
        }

        public static void AddAsChild(Transform child, Vector3 localPos)
        {
            child.parent = ButtonPanelBackground.instance.selfTransform;
            // Setting Transform.parent keeps the child's world position. localPosition is applied
            // afterwards, so the given position is relative to the panel.
            child.localPosition = localPos;
        }
    }
}
