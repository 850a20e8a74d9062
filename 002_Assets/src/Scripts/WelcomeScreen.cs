/*
 * A scene-singleton welcome screen, instantiated from a prefab chosen per language and placed at
 * the centre of the UI view. The static methods act on the instance: they toggle or subscribe to a
 * full-screen ScreenButton that starts inactive, or hide the screen. Awake may swap an HD texture
 * into the serialized materials, and OnDestroy puts the original back. Start plays an intro
 * animation and adds version and notice labels.
 */
using UnityEngine;
using System;
using BriteVel;

namespace MGUI
{
    public class WelcomeScreen : SceneSingelton<WelcomeScreen>
    {
        [SerializeField]
        Texture2D texture;
        [SerializeField]
        Material[] materail;

        ScreenButton screenButton;

        public enum EventType {TouchToStart }

        const float fontSize = 0.5f;

        static System.Action pr;

        public static void Show()
        {
            // One prefab per language: the Welcome_Screen folder path, then "WelcomeScreen_", then
            // the current language.
            var prefab = Resources.Load<WelcomeScreen>(Settings.ResourcePath.Path(Settings.ResourcePath.ResourceFolder.Welcome_Screen)
                + "WelcomeScreen_" + LocalManager.CurrentLanguage);
            Instantiate(prefab);
            // Reads instance right after Instantiate. For an active prefab, Awake has already run
            // by this point.
            Viewport<ViewUI>.SetObjectViewPos(SceneSingelton<WelcomeScreen>.instance, new Vector3(0.5f, 0.5f), 10);
        }

        public static void ActivateButton()
        {
            instance.screenButton.Activate(true);
        }
        public static void DeactivateButton()
        {
            instance.screenButton.Activate(false);
        }

        public static void Hide()
        {
            instance.gameObject.SetActive(false);
        }

        protected override void Awake()
        {

            base.Awake();
            screenButton = gameObject.AddComponent<ScreenButton>();
            // A viewport size of (1,1) converted to world units makes the button cover the whole
            // UI view.
            screenButton.SetBound(Viewport<ViewUI>.ViewportSizeToWorld(new Vector2(1, 1)), Vector2.zero);
            AddChild(screenButton.selfTransform);
            // The button stays inactive until ActivateButton is called.
            instance.screenButton.Activate(false);

            Texture2D texMaterial = texture;
            if (Settings.ResourcePath.quality == Settings.ResourcePath.Quality.hd)
            {
                // At HD quality, loads the texture named "<original name>_hd" from the Welcome
                // folder.
                texMaterial = Resources.Load<Texture2D>(Settings.ResourcePath.Path(Settings.ResourcePath.ResourceFolder.Welcome) + texture.name + "_hd");
            }

            for(int i = 0, imax = materail.Length; i < imax; i++)
            {
                // Assigning to the material assets changes every renderer that uses them, which is
                // why OnDestroy restores them.
                materail[i].mainTexture = texMaterial;
            }
        }



        void Start()
        {
            

            Position = Viewport<ViewUI>.ViewportToWorld(new Vector3(0.5f, 0.5f), 8);
            var pos = Position;
            // The screen is parked at (0,0,-100) until the first callback passed to Play moves it
            // back to the centre position saved in pos.
            Position = new Vector3(0,0,-100);

            var animation = gameObject.GetComponent<AnimationWrapper>();
            animation.Play(0, 0.05f, delegate
            {
                Position = pos;
            }, 
            delegate {

           
            });


            var buildNum = Settings.Config.Info.Version();
            FontGenerator.Settings headerSettings = new FontGenerator.Settings("Ver: " + buildNum, 0.5f);
            headerSettings.anchor = new Vector2(0f, 1f);
            var header = FontGeneratorDynamic.Build<FontType.MPlus>(headerSettings);
            header.Position = Viewport<ViewUI>.ViewportToWorld(new Vector3(0, 1), 3);
            // The version label sits in the top-left corner, inset 0.6 right and 0.5 down.
            header.Position += new Vector3(0.6f, -0.5f, 1f);
            Viewport<ViewUI>.AssignToView(header.gameObject);

            var advertisementStr = "Sample Studio All rights reserved. Licensed to, developed and published" +
                " by Example Publisher, Inc.";
            FontGenerator.Settings advertisementSettings = new FontGenerator.Settings(advertisementStr, 0.5f);
            advertisementSettings.anchor = new Vector2(0.5f, 0f);
            var advertisement = FontGeneratorDynamic.Build<FontType.MPlus>(advertisementSettings);
            advertisement.Position = Viewport<ViewUI>.ViewportToWorld(new Vector3(0.5f, 0), 3);
            // The notice text is centred at the bottom and raised 0.5.
            advertisement.Position += new Vector3(0, 0.5f, 1f);
            Viewport<ViewUI>.AssignToView(advertisement.gameObject);

        }


        static void UnsubscribeAll()
        {
            instance.screenButton.UnSubscribeAll();
        }
        public static void OnTouchOnce(Action callback)
        {
            // Earlier subscribers are cleared first, so only the latest callback runs on a click.
            UnsubscribeAll();
            Debug.Log("Subscriber");
            instance.screenButton.SubscribeOnClick(delegate {
                Debug.Log("Subscriber INVOKE");
                callback();
            });
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            for (int i = 0, imax = materail.Length; i < imax; i++)
            {
                // Restores the original texture to each material.
                materail[i].mainTexture = texture;
            }
        }

    }
}
