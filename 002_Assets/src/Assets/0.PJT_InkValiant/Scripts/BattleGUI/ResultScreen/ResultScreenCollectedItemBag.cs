/*
 * Animates one reward bag. ShowUp picks a bag sprite from the item's value class and starts Play,
 * which waits the given delay, then shows and plays the bag. After a further wait it swaps in the
 * item's own sprite and, for gold, the quantity. It then plays the open sound and the animation
 * again, waits once more and calls back. Every wait counts unscaled time, so it still advances
 * when the time scale is zero. Each wait ends early once the shared show state asks to show
 * immediately.
 */
using System.Collections;
using Common;
using BriteVel;
using MaisonGUI;
using EldeVio.House;
using UnityEngine;
using UnityEngine.UI;
using Timer = System.Timers.Timer;

namespace Battle.GUI {
    public class ResultScreenCollectedItemBag : MonoCached {
        [SerializeField]
        Animation bag;

        [SerializeField]
        Text text;

        [SerializeField]
        Image itemImage;

        [SerializeField]
        Sprite bagNormal;

        [SerializeField]
        Sprite bagSuper;

        protected override void Awake()
        {
            // Bag and text start hidden, so nothing shows before Play reveals them.
            base.Awake();
            bag.gameObject.SetActive(false);
            text.gameObject.SetActive(false);
        }

        public void ShowUp(float delay, Item item, System.Action callback, PopupReward.ShowState showState)
        {
            Item.Value value = DataBase.Item.GetValue(item.k);

            // Good items get the super bag sprite; any other value gets the normal one.
            switch(value)
            {
                case Item.Value.Good:
                    itemImage.sprite = bagSuper;
                    break;

                default:
                    itemImage.sprite = bagNormal;
                    break;
            }
            StartCoroutine(Play(delay, item.k, item.q, callback, showState));
        }

        IEnumerator Play(float delay, Item.UniqKey key, int quantity,
            System.Action callback, PopupReward.ShowState showState) {
            // Hidden again at the start, so a repeat call begins from a hidden bag.
            bag.gameObject.SetActive(false);

            float t = delay;
            // A delay of 0.5 at 60 frames a second counts down over about 30 frames; a zero or
            // negative delay skips the loop.
            while (t > 0f && showState.showimmediately == false)
            {
                t -= Time.unscaledDeltaTime;
                yield return null;
            }

            bag.gameObject.SetActive(true);
            bag.Play();

            t = 1.5f;
            while (t > 0f && showState.showimmediately == false)
            {
                t -= Time.unscaledDeltaTime;
                yield return null;
            }

            itemImage.sprite = DataBase.Item.GetSprite(key);
            itemImage.preserveAspect = true;

            // Only gold shows its quantity; for any other key the text is left untouched.
            switch (key)
            {
                case Item.UniqKey.Gold:
                    text.text = quantity.ToString();
                    text.gameObject.SetActive(true);
                    break;
            }

            Sound.Play(Sound.File.bBagOpen);
            bag.Play();

            t = 1f;
            while (t > 0f && showState.showimmediately == false)
            {
                t -= Time.unscaledDeltaTime;
                yield return null;
            }

            // The callback runs after the last wait, whether the waits ran out or were skipped.
            callback.Invoke();
        }
    }
}
