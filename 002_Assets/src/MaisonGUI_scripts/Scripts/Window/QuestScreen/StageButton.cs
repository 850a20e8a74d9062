/*
 * A selectable list entry with a title, a two-digit stamina cost and a highlight colour. Clicking
 * it calls Select(true), which runs every subscribed callback and then applies the selected
 * colour; Select(false) only restores the base colour.
 */
using UnityEngine;

using UnityEngine.UI;
using UnityEngine.Events;

using BriteVel;

namespace MaisonGUI
{
    [RequireComponent(typeof(Button))]
    public class StageButton : MonoCached
    {
        [SerializeField]
        private Color colorSelected;
        private Color colorBase;

        [SerializeField]
        private Text title;

        [SerializeField]
        private Text staminaCostLabel;

        [SerializeField]
        private Image btnImage;

        protected override void Awake()
        {
            base.Awake();
            GetComponent<Button>().onClick.AddListener(ButtonCallback);
            colorBase = Color.white;
        }

        public void SubscribersClear()
        {
            callback = null;
        }

        public void SubscriberAdd(System.Action callback)
        {
            this.callback += callback;
        }

        protected void SetInfo(string title, int cost, System.Action callback)
        {
            this.title.text = title;
            // The "00" format pads to two digits, so a cost of 5 shows as 05.
            this.staminaCostLabel.text = cost.ToString("00");
            // Adds to the existing subscribers rather than replacing them, so callers that reuse
            // buttons clear them first with SubscribersClear.
            SubscriberAdd(callback);
            Select(false);
        }

        public void Select(bool value)
        {
            if (value)
            {
                // Runs before the colour change, so a subscriber that deselects every button, such
                // as StageDetail.OnSelection, cannot override this button's selected colour. The
                // delegate is called directly, so a subscriber must be added before Select(true).
                callback();
                btnImage.color = colorSelected;
            }
            else
                btnImage.color = colorBase;
        }

        private System.Action callback;
        private void ButtonCallback()
        {
            Select(true);
        }
    }
}
