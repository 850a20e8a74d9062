/*
 * Moves a UI indicator vertically to an anchored y position, either at once or through an eased
 * coroutine, always keeping x at 0. GoTo stops any running animation first, so a new target
 * replaces the old one and two coroutines never fight over the position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MaisonGUI
{
    public class PanelNaviButtonIndicator : BriteVel.MonoCached
    {
        private RectTransform rectTransform;

        private Coroutine animationCoroutine;

        protected override void Awake ()
        {
            base.Awake ();
            rectTransform = GetComponent<RectTransform> ();
        }

        public void GoTo (float yPosition, bool instantly)
        {
            if (animationCoroutine != null)
            {
                StopCoroutine (animationCoroutine);
            }
            if (instantly)
            {
                rectTransform.anchoredPosition = new Vector2 (0f, yPosition);
            }
            else
            {
                animationCoroutine = StartCoroutine (Anim (yPosition));
            }
        }

        IEnumerator<float> Anim (float posTo)
        {
            float t = 0f;
            float from = rectTransform.anchoredPosition.y;
            float multipler = 10f;
            while (t < 1f)
            {
                // t eases toward 1.01 rather than 1 so that it passes 1 after a finite number of
                // frames and the loop ends. At 60 fps the step factor is about 0.17, so t goes 0,
                // 0.17, 0.31 and so on.
                t = Mathf.Lerp (t, 1.01f, Time.deltaTime * multipler);
                rectTransform.anchoredPosition = new Vector2 (0f, Mathf.Lerp (from, posTo, t));
                yield return t;
            }
            rectTransform.anchoredPosition = new Vector2 (0f, posTo);
        }
    }
}
