/*
 * Sets a Text's string and plays a short scale "jump". Init caches the Text and the resting scale,
 * and Jump pops the scale up and eases it back down to that resting value.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using BriteVel;

namespace MaisonGUI
{
    //отвечает только за изменения Label'а и его анимации
    [RequireComponent(typeof(Text))]
    public class LabelJumping : MonoCached
    {
        protected Text label;
        Vector3 baseScale;

        protected override void Awake()
        {
            base.Awake();
            Init();
        }

        public void LabelJump(string text)
        {
            label.text = text;
            // Stopping the running jump keeps two coroutines from writing the scale at once.
            StopAllCoroutines();
            StartCoroutine(Jump());
        }

        protected void Init()
        {
            label = GetComponent<Text>();
            baseScale = selfTransform.localScale;
        }

        protected IEnumerator Jump()
        {
            float t = 0;
            // x and y start 0.25 above the resting scale and shrink linearly back to it in about
            // half a second, since t advances by twice the frame time.
            Vector3 scale = new Vector3(0.25f, 0.25f, 0f);
            selfTransform.localScale = baseScale + scale;
            while (t < 1f)
            {
                t += Time.deltaTime * 2f;
                selfTransform.localScale = baseScale + (scale * (1f - t));
                yield return t;
            }
            selfTransform.localScale = baseScale;
        }
    }
}
