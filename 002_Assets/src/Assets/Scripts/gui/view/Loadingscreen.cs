/*
 * Shows a loading view with a random tip that persists across scene loads. Awake places the view
 * in the UI viewport with a ScreenBlocker sized to the full viewport, then hides it. IsVisible
 * switches it on or off and starts WarmUp while the loading texture is not ready. WarmUp covers
 * the tips with a black full-screen mesh until BundleTextureSwitcher calls back after swapping the
 * atlas texture.
 */
using BriteVel;
using EldeVio;
using UnityEngine;
using Settings;

namespace Root
{
    public class LoadingScreen : MonoCached
    {
        [SerializeField] private Texture2D atlas;
        [SerializeField] private DataBase.Tips tips;

        /// <summary>
        /// WarmUp acts only while this is false; its callback sets it to true, after which WarmUp
        /// and the check in IsVisible do nothing.
        /// </summary>
        private bool isTextureReady = true;

        protected override void Awake()
        {
            base.Awake();
            
            Viewport<ViewUI>.AssignToView(this.gameObject, true);

            gameObject.AddComponent<ScreenBlocker>().SetBound(Viewport<ViewUI>.ViewportSizeToWorld(new Vector2(1f, 1f)), Vector2.zero);
            Viewport<ViewUI>.SetObjectViewPos(selfTransform, new Vector2(0.5f, 0.5f), 2);

            IsVisible(false);
            DontDestroyOnLoad(this);
        }

        public void IsVisible(bool value)
        {
            if (value)
            {
                tips.ChangeRandomText();
                gameObject.SetActive(true);

                if (!isTextureReady)
                    WarmUp();
            }
            else
                gameObject.SetActive(false);
        }

        public void WarmUp()
        {
            if (!isTextureReady)
            {
                tips.SetVisible(false);
                var blackScreen = MeshGenerator.Fullscreen<ViewUI>(Color.black);
                // The black mesh takes the current active state of this view, so it stays hidden
                // if WarmUp runs while the screen is hidden.
                blackScreen.SetActive(gameObject.activeSelf);
                AddChild(blackScreen.transform, new Vector3(0, 0, -5));

                BundleTextureSwitcher.SwitchTexture(new BundleTextureSwitcher.Data(Settings.ResourcePath.BundleName.loading, new Texture2D[] { atlas }), (textures) =>
                {
                    GameObject.Destroy(blackScreen);
                    isTextureReady = true;
                    tips.SetVisible(true);
                });
            }
        }
    }

}
