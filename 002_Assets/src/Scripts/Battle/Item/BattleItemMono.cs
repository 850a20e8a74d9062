/*
 * Base of every battle item prefab. Awake makes this item's own copy of the fullscreen animation
 * and a screen blocker on the UI view, both hidden. OnUse stores the item's properties, pauses
 * game time, shows both, and plays the intro sound and the animation. The end of the animation
 * calls OnScreenAnimationEnded, which resumes time and hides them; subclasses override that
 * callback to start their effect after calling base. WarmupItemEffectPool sizes and fills the
 * pools of a subclass's effects.
 */
using System.Collections.Generic;
using EldeVio.Battle;
using UnityEngine;
using BriteVel;

namespace Battle {
    public abstract class BattleItemMono : MonoCached {
        [SerializeField]
        private Texture2D bundleTexture;

        [SerializeField]
        protected AnimationWrapper fullscreenEffect;
        protected SortedList<float, System.Action> fullscreenEffectEventList = new SortedList<float, System.Action>();

        private ScreenBlocker screenBlock;

        protected EldeVio.Battle.BattleItem btlItemProp;

        public Texture2D BundleTexture { get { return bundleTexture; } }

        protected override void Awake() {
            base.Awake();

            // Replaces the serialized prefab reference with a scene instance, so the later Play
            // and SetActive calls act on this item's own copy.
            fullscreenEffect = Instantiate(fullscreenEffect);
            Viewport<ViewUI>.AssignToView(fullscreenEffect.gameObject, true);
            fullscreenEffect.gameObject.SetActive(false);

            screenBlock = ScreenBlocker.BuildScreenBlocker();
            screenBlock.Activate<ViewUI>(7, 0.5f);
            screenBlock.SetActive(false);
        }

        protected abstract Common.Sound.File introSound { get; }

        public virtual void OnUse(EldeVio.Battle.BattleItem battleItemProperty) {
            btlItemProp = battleItemProperty;
            Viewport<ViewUI>.SetObjectViewPos(fullscreenEffect.transform, new Vector3(0.5f, 0.5f, 0.25f), 7);
            // This item is passed to Pause and to the matching Resume in OnScreenAnimationEnded.
            TimeManager.Pause(this);
            fullscreenEffect.gameObject.SetActive(true);
            // fullscreenEffectEventList holds callbacks sorted by their float key and is passed to
            // Play, with OnScreenAnimationEnded as the end callback.
            fullscreenEffect.Play(0, fullscreenEffectEventList, OnScreenAnimationEnded);
            Common.Sound.Play(introSound);

            screenBlock.SetActive(true);
            Viewport<ViewUI>.SetObjectViewPos(screenBlock, new Vector3(0.5f, 0.5f, 0.5f), 7);
        }

        protected virtual void OnScreenAnimationEnded() {
            TimeManager.Resume(this);
            fullscreenEffect.gameObject.SetActive(false);

            screenBlock.SetActive(false);
        }

        /// <summary>
        /// No cap, so the buffer is just the average enemy count per wave.
        /// </summary>
        protected void WarmupItemEffectPool(ItemEffect[] itemEffectArray) {
            WarmupItemEffectPool(itemEffectArray, int.MaxValue);
        }

        protected void WarmupItemEffectPool(ItemEffect[] itemEffectArray, int maxBuffer) {

            // The average is cut to an int before the cap; for example, an average of 6.7 gives 6
            // with maxBuffer 10 and 4 with maxBuffer 4.
            int buffer = Mathf.Min(maxBuffer, (int)InitBattle.EnemyNumberAvrgPerWave);
            for (int i = 0, iMax = itemEffectArray.Length; i < iMax; i++) {
                ItemEffect itemEffect = itemEffectArray[i];
                itemEffect.SetBufferSize(buffer);
            }
            // Buffer sizes are set on every prefab before all of them are pooled.
            BriteVel.PoolManager.InstantiateAll(itemEffectArray);
        }
    }
}
