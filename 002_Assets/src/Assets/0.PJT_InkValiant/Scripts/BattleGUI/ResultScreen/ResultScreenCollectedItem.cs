/*
 * Shows the collected-items result screen through the scene's single instance. Show hands the
 * items and a back callback to Open, which shows the screen, starts the screen's Animation in a
 * coroutine and hides the confirm button. Open also shrinks the item container when fewer than
 * five items arrive. The confirm button is armed to hide the screen and then run the caller's
 * callback.
 */
using System.Collections;
using System.Collections.Generic;
using Common;
using EldeVio.House;
using UnityEngine;
using UnityEngine.UI;

namespace Battle.GUI
{
    [RequireComponent(typeof(Animation))]
	public class ResultScreenCollectedItem : ResultScreen<ResultScreenCollectedItem> {
        public class ShowState
        {
            public ShowState()
            {
            }

            /// <summary>
            /// Readers see this flag as read-only; only SetShowState changes it.
            /// </summary>
            public bool showimmediately { get; private set; }

            public void SetShowState(bool value)
            {
                showimmediately = value;
            }
        }

        [SerializeField]
        ResultScreenCollectedItemBag bag;

        [SerializeField]
        RectTransform itemBagContainer;

        [SerializeField]
        Button confirm;

        [SerializeField]
        Button btnWindow;

        public static void Show(Item[] itemArray, UnityEngine.Events.UnityAction callbackBackButton) {
            instance.Open(itemArray, callbackBackButton);
        }

        void Open (Item[] item, UnityEngine.Events.UnityAction callbackBackButton) {
            Activate(true);
            // With fewer than five items the container keeps its width and takes half its current
            // height, for example 400 becomes 200; the current size is scaled, so a later open
            // with few items halves it again.
            if (item.Length < 5)
            {
                var size = itemBagContainer.sizeDelta;
                itemBagContainer.sizeDelta = new Vector2(size.x, size.y * 0.5f);
            }
            StartCoroutine(ShowUp(item));

            var confirmClick = confirm.onClick;
            // Clearing first drops callbacks from earlier opens, so one click runs only this
            // open's callback.
            confirmClick.RemoveAllListeners();
            confirmClick.AddListener(() => {
                Activate(false);
                callbackBackButton.Invoke();
            });
            confirm.gameObject.SetActive(false);
        }

        /// <summary>
        /// Runs once per frame while the clip plays and is short of its end, checking the clip time
        /// against each mark in time, each guarded by its own entry in timeFlag.
        /// </summary>
        IEnumerator ShowUp(Item[] item)
        {
            float[] time = { 1.25f };
            bool[] timeFlag = new bool[time.Length];

            Animation anim = GetComponent<Animation>();
            anim.Play();
            AnimationState animState = anim[anim.clip.name];
            while (animState.normalizedTime < 1.0f && anim.isPlaying == true)
            {
                float animTime = animState.time;

                for (int i = 0; i < time.Length; ++i)
                {
                    if (timeFlag[i] == false)
                    {
                        if (animTime >= time[i])
                        {
                        }
                    }
                }
                yield return null;
            }

        }
    }
}
