/*
 * Keeps one Background per BackgroundID in the scene and shows at most one at a time. Static Show
 * hides the current background, activates the requested one, moves it to the front and turns on a
 * shared screen blocker. Hide reverses this and makes the house scene visible again. Each switch
 * runs as a coroutine, and a newer animation request replaces an older one.
 */
using BriteVel;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MaisonGUI
{
    public class Background : BriteVel.SceneSingeltonDic<Background, BackgroundID>
    {
        private enum Animations
        {
            None, ShowUp, Hide
        }

        /// <summary>
        /// Each instance is registered in the singleton dictionary under the ID set in the
        /// inspector.
        /// </summary>
        protected override BackgroundID Key
        {
            get { return backgroundID; }
        }

        [SerializeField]
        BackgroundID backgroundID;
        float[] starsInitY;
        RectTransform[] stars;
        Image bg;
        Animations curAnimation;
        Coroutine coroutineAnimation;
        float initAlpha;

        protected override void Awake()
        {
            base.Awake();
            // GetComponentsInChildren also returns this object's own RectTransform, which is why
            // SetStartOffset skips selfTransform.
            stars = selfTransform.GetComponentsInChildren<RectTransform>();
            // Let's save stars initial position
            starsInitY = new float[stars.Length];
            for (int i = 0; i < starsInitY.Length; i++)
            {
                starsInitY[i] = stars[i].localPosition.y;
            }

            bg = selfTransform.GetComponent<Image>();
            initAlpha = bg.color.a;
        }

        /// <summary>
        /// Registers on the window background layer, then starts hidden until Show activates it.
        /// </summary>
        void Start()
        {
            CanvasLayers.AddToLayer(CanvasLayers.Layer.WindowBackground, this);
            gameObject.SetActive(false);
            selfTransform.localPosition = Vector3.zero;
        }

        /// <summary>
        /// Shared by all instances. It is None when nothing is shown, and any instance's OnDestroy
        /// resets it to None.
        /// </summary>
        static BackgroundID currentBg = BackgroundID.None;
        static ScreenBlocker screenBlock = null;

        /// <summary>
        /// One screen blocker is built when the first instance appears and released when the last
        /// one is destroyed.
        /// </summary>
        protected override void SingletonEvent(SingleEvent singletonEvent)
        {
            base.SingletonEvent(singletonEvent);
            switch (singletonEvent)
            {
                case SingleEvent.FirstCreated:
                    screenBlock = ScreenBlocker.BuildScreenBlocker();
                    screenBlock.SetActive(false);
                    break;
                case SingleEvent.LastDestryed:
                    screenBlock = null;
                    break;
            }
        }

        /// <summary>
        /// Asking for the background already shown does nothing, and None hides the current one.
        /// </summary>
        public static void Show(BackgroundID bgID)
        {
            if (currentBg != bgID && bgID != BackgroundID.None)
            {
                if (currentBg != BackgroundID.None)
                {
                    Get(currentBg).Animate(Animations.Hide);
                }

                currentBg = bgID;
                Background background = Get(currentBg);
                background.gameObject.SetActive(true);
                background.Animate(Animations.ShowUp);
                // Moves the background to the front within its parent.
                background.selfTransform.SetAsLastSibling();
                screenBlock.Activate<ViewUI>(5, 1f);
            }
            else if (bgID == BackgroundID.None)
                Hide();
        }
        public static void Hide()
        {
            Hide(currentBg);
        }

        public static void Hide(BackgroundID bgId)
        {
            // Does nothing when no background is shown or None is passed. Any other ID hides the
            // current background, even if it differs from bgId.
            if (currentBg == BackgroundID.None || bgId == BackgroundID.None) return;

            Background background = Get(currentBg);
            // Resets currentBg before the animation starts, so a Show that follows at once treats
            // nothing as shown.
            currentBg = BackgroundID.None;
            background.Animate(Animations.Hide);
            House.HouseScene.Visible(true);
            screenBlock.SetActive(false);
        }

        private void Animate(Animations anim)
        {
            // Ignored on an inactive object or when the same animation is already current, which
            // is why Show activates the object before calling this.
            if (gameObject.activeSelf && curAnimation != anim)
            {
                curAnimation = anim;
                if (coroutineAnimation != null)
                    StopCoroutine(coroutineAnimation);

                coroutineAnimation = StartCoroutine(Anim(anim));
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            StopAllCoroutines();
            coroutineAnimation = null;
            stars = null;
            currentBg = BackgroundID.None;
        }

        /// <summary>
        /// Turns the image on, then waits one frame before acting. Hide then disables the image and
        /// the object, and ShowUp hides the house scene.
        /// </summary>
        IEnumerator<float> Anim(Animations animType)
        {
            bg.enabled = true;

            yield return 0f;

            switch (animType)
            {
                case Animations.Hide:
                    bg.enabled = false;
                    gameObject.SetActive(false);
                    break;
                case Animations.ShowUp:
                    House.HouseScene.Visible(false);
                    break;
            }
        }

        /// <summary>
        /// Moves every star's y from the given start toward its saved position. For example, a
        /// start of -100, a saved y of 50 and a value of 0.5 give -25.
        /// </summary>
        void SetStartOffset(float from, float value)
        {
            for (int i = 0; i < stars.Length; i++)
            {
                if (stars[i] == selfTransform)
                    continue;

                Vector3 localPosition = stars[i].localPosition;
                localPosition.y = Mathf.Lerp(from, starsInitY[i], value);
                stars[i].localPosition = localPosition;
            }
        }
    }
}
