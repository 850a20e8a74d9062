/*
 * Runs one persistent overlay that appears while any registered owner has an operation pending.
 * Showing it deactivates the touch raycaster and pauses TimeManager, both keyed by the screen.
 * Show records each owner with its type and makes it active; the active type picks either the text
 * label or the connecting icon. Hide removes an owner and either switches the text to a remaining
 * owner or starts the delayed hide. The static constructor builds the overlay on first use of the
 * class, and ChangeMessage rewrites the text only when the type differs from the last one shown.
 */
using System.Collections;
using System.Collections.Generic;
using BriteVel;
using UnityEngine;

namespace MGUI
{
 
    public static class OnAsyncOperation
    {
        /// <summary>
        /// 常駐する
        /// </summary>
        class Screen : MonoCached
        {
            [HideInInspector]
            public Vector3 labelInitPos;
            [HideInInspector]
            public float elapsedTime;

            public FontGenerator label
            {
                get;
                private set;
            }
            public GameObject ConnectingIcon;
            public FullScreenSemiBlack fullScreen;
            protected override void Awake()
            {
                base.Awake();
                // Builds a semi-black backdrop just behind at z 0.01, a label anchored to the
                // top-right viewport corner, and a connecting icon from the GUI resource folder
                // near the top right. The object starts inactive until ShowScreen runs.
                fullScreen = FullScreenSemiBlack.Create<ViewUI>();
                AddChild(fullScreen.selfTransform, new Vector3(0, 0, 0.01f));
                FontGenerator.Settings settings = new FontGenerator.Settings("Message", 0.75f);
                settings.anchor = new Vector2(1f, 1f);
                label = FontGeneratorDynamic.Build<FontType.HanSans>(settings);
                // 固定する
                AddChild(label.selfTransform, Viewport<ViewUI>.ViewportToWorld(new Vector3(1f, 1f)));
                Viewport<ViewUI>.AssignToView(gameObject, true);
                labelInitPos = label.Position;
                // Keeps the overlay across scene loads, since the static screen field is built
                // only once.
                UnityEngine.Object.DontDestroyOnLoad(this);
                ConnectingIcon = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(Settings.ResourcePath.Path(Settings.ResourcePath.ResourceFolder.GUI) + "ConectingIcon"));
                AddChild(ConnectingIcon.transform, Viewport<ViewUI>.ViewportToWorld(new Vector3(0.925f,0.95f)));
                Viewport<ViewUI>.AssignToView(ConnectingIcon, true);
                gameObject.SetActive(false);
            }

            void Update()
            {
                // Unscaled time keeps the pulse running whatever Time.timeScale is. PingPong over
                // 0.5 swings alpha between 0.5 and 1; for example, 0.7 seconds gives 0.3 and an
                // alpha of 0.8.
                elapsedTime += Time.unscaledDeltaTime;
                float value = Mathf.PingPong(elapsedTime, 0.5f);
                label.SetColor(new Color(1, 1, 1, 0.5f + value));
            }

            public void ShowScreen()
            {
                gameObject.SetActive(true);
                fullScreen.Show();

                // Resetting the timer restarts the pulse from full opacity.
                elapsedTime = 0;
                label.SetColor(new Color(1, 1, 1, 1));
            }

            public void StopCoroutine()
            {
                StopAllCoroutines();
            }

            public void HideScreen()
            {
                // Clearing activeType makes the next ChangeMessage write its text even when the
                // type matches the one shown before the hide.
                activeType = Type.NONE;
                StartCoroutine(Hide());
            }
            IEnumerator Hide()
            {
                float t = 0f;
                // The loop yields at least once, so deactivation happens on a later frame, which
                // leaves Show a window to cancel it through StopCoroutine.
                while (t < 0.0001f)// フレーム数待たせる
                {
                    t += Time.unscaledDeltaTime;
                    yield return null;
                }
                gameObject.SetActive(false);
                // Undoes Show's Deactivate and Pause, using the same screen key.
                ScreenTouchRaycaster.Activate(screen);
                TimeManager.Resume(screen);
            }
        }

        public enum Type
        {
            NONE = 0,
            Connecting,
            Authorization,
            Downloading,
            Decompress,
            Processing,
        }

        static Dictionary<object, Type> operationDic;
        static Screen screen;
        static object activeOwner;
        static Type activeType;

        static OnAsyncOperation()
        {
            operationDic = new Dictionary<object, Type>();
            // Built when the class is first used, so the overlay exists before the first Show.
            screen = BriteVel.MonoCached.Build<Screen>();
            activeType = Type.NONE;
        }

        public static void Show(object owner, Type type)
        {
            if (!screen.gameObject.activeSelf)
            {
                screen.ShowScreen();
                // The raycaster and time are switched off only on the change from hidden to shown,
                // and switched back only at the end of Screen.Hide.
                ScreenTouchRaycaster.Deactivate(screen);
                TimeManager.Pause(screen);
                Viewport<ViewUI>.SetObjectViewPos(screen, new Vector3(0.5f, 0.5f, 0.5f), 1);
            }
            else
            {
                // Already visible, so this cancels any pending delayed hide, which would otherwise
                // deactivate the overlay and resume time while this operation is still running.
                screen.StopCoroutine();
            }
            if (!operationDic.ContainsKey(owner))
            {
                // A repeated owner keeps the type it was first registered with, although the
                // display follows the newer type.
                operationDic.Add(owner, type);
            }         
            ChangeMessage(owner, type);
            // Connecting shows only the icon; every other type shows only the text label.
            if (type == Type.Connecting)
            {
                screen.label.gameObject.SetActive(false);
                screen.ConnectingIcon.SetActive(true);
            }
            else
            {
                screen.label.gameObject.SetActive(true);
                screen.ConnectingIcon.SetActive(false);
            }
        }

        public static void Hide(object owner)
        {

            operationDic.Remove(owner);
            if (screen != null && screen.gameObject.activeSelf)
            {
                // Hiding an owner that is not the active one only removes it, and the overlay
                // stays as it is.
                if (activeOwner == owner)
                {
                    if (operationDic.Count > 0)
                    {
                        // Picks whichever owner the dictionary enumerates first as the new active
                        // owner.
                        var e = operationDic.GetEnumerator();
                        e.MoveNext();
                        ChangeMessage(e.Current.Key, e.Current.Value);
                    }
                    else
                    {
                        screen.HideScreen();
                    }
                }
            }
        }

        private static void ChangeMessage(object owner, Type type)
        {
            activeOwner = owner;
            // For example, Show(a, Downloading) then Show(b, Downloading) makes b the active owner
            // but leaves the text untouched.
            if (activeType != type)
            {
                activeType = type;
                // NONE and any unlisted type keep this default text.
                string message = "Message";
                switch (type)
                {
                    case Type.Connecting:
                        message = "Connecting...";
                        break;
                    case Type.Authorization:
                        message = "Authorization...";
                        break;
                    case Type.Decompress:
                        message = "Decompressing...";
                        break;
                    case Type.Downloading:
                        message = "Downloading...";
                        break;
                    case Type.Processing:
                        message = "Processing...";
                        break;
                }
                screen.label.Text = message;
            }
        }

    }
}
