/*
 * Gives a UI object a squash animation on press and a sound on click, through its EventTrigger.
 * Awake clears existing pointer entries of four kinds, then wires PointerDown to a
 * shrink-and-recover animation and PointerClick to the sound and an immediate reset. Scaling is
 * relative to the local scale captured in Awake and uses unscaled time, so it also plays while the
 * time scale is zero.
 */
using System.Collections;
using BriteVel;
using UnityEngine;
using UnityEngine.EventSystems;

namespace MaisonGUI
{
    [RequireComponent(typeof(EventTrigger))]
    public class ButtonCommonAction : MonoCached
    {
        EventTrigger eventTrigger;
        Vector3 baseScale;

        protected override void Awake()
        {
            base.Awake();
            //抓取 Event Trigger
            eventTrigger = GetComponent<EventTrigger>();
            if (eventTrigger == null)
            {
                eventTrigger = gameObject.AddComponent<EventTrigger>();
            }

            //尋找腳本需要加載的位置，如果重複需要移除
            eventTrigger.triggers.RemoveAll((EventTrigger.Entry listener) => { return listener.eventID == EventTriggerType.PointerDown; });
            eventTrigger.triggers.RemoveAll((EventTrigger.Entry listener) => { return listener.eventID == EventTriggerType.PointerUp; });
            eventTrigger.triggers.RemoveAll((EventTrigger.Entry listener) => { return listener.eventID == EventTriggerType.PointerExit; });
            eventTrigger.triggers.RemoveAll((EventTrigger.Entry listener) => { return listener.eventID == EventTriggerType.PointerClick; });

            //增加按下滑鼠視覺反饋
            var downEntry = new EventTrigger.Entry();
            downEntry.eventID = EventTriggerType.PointerDown;
            // The handler ignores the event data and calls the public method, so code can trigger
            // the same behavior.
            downEntry.callback.AddListener((eventData) => { this.pointerDown(); });
            eventTrigger.triggers.Add(downEntry);

            //初始化基材尺寸
            baseScale = selfTransform.localScale;

            //增加點擊反饋
            var exitEntry = new EventTrigger.Entry();
            exitEntry.eventID = EventTriggerType.PointerClick;
            exitEntry.callback.AddListener((eventData) => { this.pointerClick(); });
            eventTrigger.triggers.Add(exitEntry);
        }

        public void pointerDown()
        {
            // Stopping first keeps repeated presses from running animations that overwrite each
            // other's scale.
            StopAllCoroutines();
            StartCoroutine(Anim());
        }

        public void pointerUp()
        {
            StopAllCoroutines();
            StartCoroutine(UpAnim());
        }

        public void pointerExit()
        {
            this.pointerUp();
        }

        public void pointerClick()
        {
            SoundPlayer.Play(Common.Sound.GetSound(Common.Sound.File.cButton));
            StopAllCoroutines();
            // A click cuts any running animation short and snaps back to the base scale.
            SetScale(selfTransform, 1f);
        }

        IEnumerator Anim()
        {
            float time = 0f;
            // The scale falls linearly to 0.9 by 0.08 s and rises back by 0.16 s. At 0.04 s and at
            // 0.12 s it is 0.95. If a frame overshoots to 0.17 s, the formula gives about 1.0125,
            // which SetScale caps at 1.
            while (time < 0.16f)
            {
                time += Time.unscaledDeltaTime;
                float scale;
                if (time < 0.08f)
                {
                    scale = 1f - 0.1f * time / 0.08f;
                }
                else
                {
                    scale = 0.9f + 0.1f * (time - 0.08f) / 0.08f;
                }
                SetScale(selfTransform, scale);
                yield return null;
            }
            SetScale(selfTransform, 1f);
        }

        IEnumerator DownAnim()
        {
            float time = 0f;
            while (time < 0.08f)
            {
                time += Time.unscaledDeltaTime;
                float scale = 1f - 0.1f * time / 0.08f;
                // DownAnim and UpAnim write absolute scales rather than multiples of baseScale.
                selfTransform.localScale = new Vector3(scale, scale, 1f);
                yield return null;
            }
            selfTransform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
        }

        IEnumerator UpAnim()
        {
            float time = 0f;
            while (time < 0.08f)
            {
                time += Time.unscaledDeltaTime;
                // Rises from 0.9 to 1 over 0.08 s; at 0.04 s the scale is 0.95.
                float scale = 0.9f + 0.1f * time / 0.08f;
                selfTransform.localScale = new Vector3(scale, scale, 1f);
                yield return null;
            }
            selfTransform.localScale = new Vector3(1f, 1f, 1f);
        }

        void SetScale(Transform transform, float scale)
        {
            // Caps the factor at 1, so the object never grows past its base size, and sets z to 1
            // whatever the base z was.
            transform.localScale = new Vector3(baseScale.x * Mathf.Min(scale, 1f), baseScale.y * Mathf.Min(scale, 1f), 1f);
        }

    }
}
