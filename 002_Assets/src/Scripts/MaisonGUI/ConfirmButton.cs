/*
 * Wraps a Unity Button as a confirm button that forwards clicks to one callback and can be shown
 * as disabled. Awake hooks the click and records the starting colors of every Image, Text and
 * Outline on the object and its children, inactive ones included, then applies the current state.
 * SetState restores those recorded colors as the active look and derives a darker look from them,
 * so the active colors are whatever the components had when Awake ran.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace MaisonGUI
{
    [RequireComponent(typeof(Button))]
    public class ConfirmButton : BriteVel.MonoCached
    {
        /// <summary>
        /// Holds a single handler: Subscribe replaces it rather than adding to it, and while it is
        /// null clicks do nothing.
        /// </summary>
        private Action callback;
        private Image[] btnImage;
        private Color[] imageColorActive;
        private Text[] btnText;
        private Color[] textColorActive;
        private Outline[] btnOutline;
        private Color[] outlineColorActive;
        private Button btn;
        private bool isActive = true;

        protected override void Awake()
        {
            base.Awake();
            btn = GetComponent<Button>();
            btn.onClick.AddListener(ButtonCallback);
        
            btnImage = GetComponentsInChildren<Image>(true);
            imageColorActive = new Color[btnImage.Length];
            for (int i = 0, imax = imageColorActive.Length; i < imax; i++)
            {
                imageColorActive[i] = btnImage[i].color;
            }
            btnText = GetComponentsInChildren<Text>(true);
            textColorActive = new Color[btnText.Length];
            for (int i = 0, imax = textColorActive.Length; i < imax; i++)
            {
                textColorActive[i] = btnText[i].color;
            }

            btnOutline = GetComponentsInChildren<Outline>(true);
            outlineColorActive = new Color[btnOutline.Length];
            for (int i = 0, imax = btnOutline.Length; i < imax; i++)
            {
                outlineColorActive[i] = btnOutline[i].effectColor;
            }
            // A SetState call made before Awake only stores isActive, because the arrays are still
            // null; this call applies that stored state.
            SetState(isActive);
        }

        public void SetState(bool value)
        {
            isActive = value;
            if (btnImage != null)
            {
                for (int i = 0, imax = btnImage.Length; i < imax; i++)
                {
                    // Disabled images become mid-grey but keep their own alpha, so an opaque white
                    // image turns (0.5, 0.5, 0.5, 1).
                    if (value)
                        btnImage[i].color = imageColorActive[i];
                    else
                        btnImage[i].color = new Color(0.5f, 0.5f, 0.5f, imageColorActive[i].a);
                }
                // Interactable is switched only inside this check, so it follows the state only
                // after Awake has filled btnImage.
                btn.interactable = value;
            }

            if (btnText != null)
            {
                for (int i = 0, imax = btnText.Length; i < imax; i++)
                {
                    // Disabled text loses 0.25 per color channel and 0.15 alpha, so white (1, 1,
                    // 1, 1) becomes (0.75, 0.75, 0.75, 0.85).
                    if (value)
                        btnText[i].color = textColorActive[i];
                    else
                        btnText[i].color = new Color(textColorActive[i].r - 0.25f, textColorActive[i].g - 0.25f, textColorActive[i].b - 0.25f, textColorActive[i].a - 0.15f);
                }
            }

            if (btnOutline != null)
            {
                for (int i = 0, imax = btnOutline.Length; i < imax; i++)
                {
                    // Outlines darken by 0.25 per channel but keep their alpha.
                    if (value)
                        btnOutline[i].effectColor = outlineColorActive[i];
                    else
                        btnOutline[i].effectColor = new Color(outlineColorActive[i].r - 0.25f, outlineColorActive[i].g - 0.25f, outlineColorActive[i].b - 0.25f, outlineColorActive[i].a);
                }
            }

            
        }

        public void Subscribe(Action callback)
        {
            this.callback = callback;
        }

        private void ButtonCallback()
        {
            if (callback != null)
            {
                callback();
            }
        }
    }
}
