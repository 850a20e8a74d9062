/*
 * Runs one tutorial overlay that lasts for the whole session: a dark mesh with a clear hole over
 * one focus rectangle, colliders that block touches around it, and a text panel. The static
 * constructor builds the overlay once, and every static method then works on the same blocker and
 * panel. SetFocusRect places the hole and the panel pointer. SetText stores its text so that Show
 * can apply it again. SetCallbacks wires what happens when the focus control is used and when any
 * touch ends. Activate(true) subscribes the blocker to screen touches. Activate(false) or Clear
 * unsubscribes it and drops both callbacks, so callbacks must be set again after each
 * deactivation.
 */
using BriteVel.Input;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using BriteVel;
namespace Common
{
    public static class TutorialScreen
    {
        /// <summary>
        /// The touch handler reacts only to Active; the state stays None until the first Show or
        /// Hide.
        /// </summary>
        private enum State { None, Active, Hidden }

        /// <summary>
        /// Built once by the static constructor and marked DontDestroyOnLoad, so it survives scene
        /// loads; every static method goes through it.
        /// </summary>
        static Blocker blocker;
        /// <summary>
        /// The instantiated panel; unlike the blocker, it is not marked DontDestroyOnLoad here.
        /// </summary>
        static TutorialScreenMono tutorialScreen;

        static State state = State.None;
        /// <summary>
        /// Holds the last text given to SetText. While it is null, Show leaves the panel's text as
        /// it is.
        /// </summary>
        static string prevText;

        /// <summary>
        /// Runs on first use of any member. It loads all TutorialScreenMono assets in the GUI
        /// resource folder and instantiates the first one, so it throws IndexOutOfRangeException
        /// when none exist.
        /// </summary>
        static TutorialScreen()
        {
            blocker = MonoCached.Build<Blocker>();
            UnityEngine.Object.DontDestroyOnLoad(blocker.gameObject);
            tutorialScreen = UnityEngine.Object.Instantiate(Resources.LoadAll<TutorialScreenMono>(Settings.ResourcePath.Path(Settings.ResourcePath.ResourceFolder.GUI))[0]);
        }

        /// <summary>
        /// Each call replaces both earlier callbacks, and passing null removes one; the blocker
        /// clears both again on Activate(false).
        /// </summary>
        public static void SetCallbacks(Action focusClick, Action outsideClick)
        {
            blocker.SetSubscribeOnFocusRectClick(focusClick);
            blocker.SetSubscribeOnOutsideRectClick(outsideClick);
        }

        public static void Clear()
        {
            blocker.SetSubscribeOnFocusRectClick(null);
            blocker.SetSubscribeOnOutsideRectClick(null);
            Activate(false);
        }

        /// <summary>
        /// The blocker's touch subscription and GameObject change first; Show or Hide then update
        /// the state, the dark mesh and the panel.
        /// </summary>
        public static void Activate(bool value)
        {
            InternalActivation(value);
        }
        private static void InternalActivation(bool value)
        {
            blocker.SetActive(value);
            if (value) Show();
            else Hide();
        }

        /// <summary>
        /// Setting Hidden stops ended touches from reaching the outside callback. Blocker.Hide also
        /// turns the focus blocker back on through IsButton(false). The blocker object and its
        /// touch subscription are left as they are.
        /// </summary>
        public static void Hide()
        {
            ChangeVisibilityFlag(State.Hidden);
            blocker.Hide();
            tutorialScreen.SetActive(false);
        }

        /// <summary>
        /// Does not activate the blocker GameObject or subscribe it to touches; only Activate(true)
        /// does that.
        /// </summary>
        public static void Show()
        {
            ChangeVisibilityFlag(State.Active);
            blocker.Show();
            tutorialScreen.SetActive(true);
            if (prevText != null)
            {
                tutorialScreen.SetText(prevText);
            }
        }

        private static void ChangeVisibilityFlag(State nextState)
        {
            state = nextState;
        }

        /// <summary>
        /// Converts the anchored focus rect to the global rect the blocker works in. It resets
        /// button mode first, so the hole blocks touches until IsButton(true) is called again.
        /// SetRectangle then hides the dark mesh if the rect has zero size.
        /// </summary>
        public static void SetFocusRect(Vector2 anchor, Rect focusRect, EldeVio.Client.Tutorial.PyoPosition pyo)
        {
            var rectNormal = TutorialOperator.GetGlobalRectNormalPos<ViewUI>(anchor, focusRect);
            IsButton(false);
            blocker.SetRectangle(rectNormal);
            tutorialScreen.ChangePyoPosition(pyo);
            tutorialScreen.FocusArea(anchor, focusRect);
        }

        /// <summary>
        /// With true, touches pass through the hole, and a one-shot listener on the control under
        /// the rect's centre calls the focus callback. Call it after SetFocusRect, which resets
        /// this to false and sets the centre that the lookup uses.
        /// </summary>
        public static void IsButton(bool value)
        {
            tutorialScreen.IsButton(value);
            blocker.IsButton(value);
        }
        
        public static void SetText(string text)
        {
            prevText = text;
            tutorialScreen.SetText(text);
        }

        /// <summary>
        /// Owns the input side of the overlay (four band colliders, one focus blocker, a touch
        /// subscription) and the dark mesh with its hole.
        /// </summary>
        class Blocker : MonoCached, ISubscriberDataOnly<ScreenTouchData>
        {
            public enum BtnType { Around, Focus }

            /// <summary>
            /// One collider per band of the screen around the focus rect; SetRectangle sizes them
            /// in this array's order.
            /// </summary>
            BoxCollider[] blockColiders;
            /// <summary>
            /// Covers the focus rect itself. It is active when the hole should block touches and
            /// inactive in button mode.
            /// </summary>
            ScreenBlocker focusButton;
            Action focusCallback;
            Action outsideCallback;
            /// <summary>
            /// Width, in world units, of the fade band drawn around the focus rect.
            /// </summary>
            float borderOffsetBlack = 1.28f;
            /// <summary>
            /// Opacity of the dark part of the overlay.
            /// </summary>
            float alpha = 0.5f;

            Mesh msh;

            MeshRenderer blackScreenRenderer;

            HashSet<long> touchSet = new HashSet<long>();

            /// <summary>
            /// Runs while subscribed through SetActive(true) and acts only when the outer state is
            /// Active. The first touch in the batch whose phase is Ended calls the outside callback
            /// once; the handler does not check where that touch is.
            /// </summary>
            void ISubscriberDataOnly<ScreenTouchData>.Event(ScreenTouchData eventData)
            {
                switch (state)
                {
                    case State.Active:
                        int i = 0, count = eventData.TouchCount;
                        ScreenTouch st;
                        while (i < count)
                        {
                            st = eventData[i];
                            if (st.Phase == ScreenTouchPhase.Ended && outsideCallback != null)
                            {
                                outsideCallback.Invoke();
                                break;
                            }
                            i++;
                        }
                        break;
                }
            }

            protected override void Awake()
            {
                base.Awake();

                // The four band colliders share this one child, which also carries a
                // ScreenBlocker.
                GameObject obj = new GameObject("block");
                blockColiders = new BoxCollider[4];
                for (int i = 0, count = blockColiders.Length; i < count; i++)
                {
                    blockColiders[i] = obj.AddComponent<BoxCollider>();
                }
                obj.AddComponent<ScreenBlocker>();

                AddChild(obj.transform, Vector3.zero);



                // A separate child, so IsButton can switch the hole's blocking on and off without
                // touching the bands.
                GameObject focusObj = new GameObject("focus");
                Transform focusTransform = focusObj.transform;
                focusButton = focusObj.AddComponent<ScreenBlocker>();


                name = GetType().ToString();

                AddChild(focusTransform, Vector3.zero);

                #region Material Builder
                // Marked dynamic because SetRectangle rewrites its vertices on each call.
                msh = new Mesh();
                msh.MarkDynamic();

                // All zero here, so every triangle has zero area and nothing shows until
                // SetRectangle fills the vertices.
                Vector3[] vertices = new Vector3[12];

                // Vertices 0-7 get the overlay alpha and 8-11 get alpha zero, so the ring between
                // 4-7 and 8-11 fades from dark to clear toward the focus rect.
                Color[] colors = new Color[]
                {
                    new Color(0, 0, 0, alpha), new Color(0, 0, 0, alpha), new Color(0, 0, 0, alpha), new Color(0, 0, 0, alpha),
                    new Color(0, 0, 0, alpha), new Color(0, 0, 0, alpha), new Color(0, 0, 0, alpha), new Color(0, 0, 0, alpha),
                    new Color(0, 0, 0, 0), new Color(0, 0, 0, 0), new Color(0, 0, 0, 0), new Color(0, 0, 0, 0)
                };

                // The first 8 triangles fill the ring between the outer corners 0-3 and the
                // widened rect 4-7; the last 8 fill the ring between 4-7 and the exact rect 8-11.
                // No triangle lies inside 8-11, which leaves the hole.
                int[] indices = new int[]
                {
                    0, 1, 4, 4, 1, 5,   5, 1, 2, 5, 2, 6,   6, 2, 3, 6, 3, 7,   7, 3, 0, 7, 0, 4,
                    4 , 5, 8, 8, 5, 9,  9, 5, 6, 9, 6, 10,  10 , 6, 7, 10, 7, 11,  11 , 7, 4, 11 , 4, 8
                };
                msh.vertices = vertices;
                msh.triangles = indices;
                msh.colors = colors;
                gameObject.AddComponent<MeshFilter>().mesh = msh;
                blackScreenRenderer = gameObject.AddComponent<MeshRenderer>();
                blackScreenRenderer.material = MaterialPool.BuildMaterial(MaterialPool.Type.VertexColorAlpha);
                #endregion

                Viewport<ViewUI>.AssignToView(gameObject, true);
            }

            public void SetSubscribeOnFocusRectClick(Action focusCallback)
            {
                this.focusCallback = focusCallback;
            }

            public void SetSubscribeOnOutsideRectClick(Action outsideCallback)
            {
                this.outsideCallback = outsideCallback;
            }

            /// <summary>
            /// Lays out the colliders, the focus blocker and the mesh for one focus rect in ViewUI
            /// world space, then shows or hides the dark mesh and moves the overlay into the view.
            /// </summary>
            public void SetRectangle(Rect rect)
            {
                float bo = borderOffsetBlack;
                // Reaches 10% past each viewport edge, so the bands and the mesh cover the screen
                // border fully.
                var minWorld = Viewport<ViewUI>.ViewportSizeToWorld(new Vector2(-0.1f, -0.1f));
                var maxWorld = Viewport<ViewUI>.ViewportSizeToWorld(new Vector2(1.1f, 1.1f));



                // Despite the names, the four rects are the full-width band below the focus rect,
                // the band left of it from its bottom up, the band above it from its left edge
                // rightward, and the band right of it between its bottom and top. Together they
                // cover the extended screen except the focus rect.
                Rect left = new Rect() { min = minWorld, max = new Vector2(maxWorld.x, rect.min.y) };
                Rect bottom = new Rect() { min = new Vector2(minWorld.x, rect.min.y), max = new Vector2(rect.min.x, maxWorld.y) };
                Rect right = new Rect() { min = new Vector2(rect.min.x, rect.max.y), max = maxWorld };
                Rect top = new Rect() { min = new Vector2(rect.max.x, rect.min.y), max = new Vector2(maxWorld.x, rect.max.y) };

                Rect[] rects = new Rect[]
                {
                    left, bottom, right,top
                };

                // Colliders and rects pair by index, so the order of the rects array decides which
                // collider covers which band.
                for (int i = 0, count = blockColiders.Length; i < count; i++)
                {
                    var col = blockColiders[i];
                    var rct = rects[i];
                    col.size = rct.size;
                    col.center = rct.center;
                }
                focusButton.SetBound(rect.size, rect.center);

                Vector3[] vertices = new Vector3[12];

                // Outer corners in the order bottom-left, top-left, top-right, bottom-right,
                // matching the winding of the index table in Awake.
                vertices[0] = new Vector3(left.min.x, left.min.y); vertices[1] = new Vector3(left.min.x, bottom.max.y); vertices[2] = new Vector3(right.max.x, right.max.y); vertices[3] = new Vector3(left.max.x, left.min.y);
                // The focus rect widened by the border offset. For a rect from (0,0) to (2,1),
                // vertex 4 is (-1.28,-1.28) and vertex 6 is (3.28,2.28).
                vertices[4] = new Vector3(rect.min.x - bo, rect.min.y - bo); vertices[5] = new Vector3(rect.min.x - bo, rect.max.y + bo); vertices[6] = new Vector3(rect.max.x + bo, rect.max.y + bo); vertices[7] = new Vector3(rect.max.x + bo, rect.min.y - bo);
                // The exact focus rect, where the fade reaches alpha zero.
                vertices[8] = new Vector3(rect.min.x, rect.min.y); vertices[9] = new Vector3(rect.min.x, rect.max.y); vertices[10] = new Vector3(rect.max.x, rect.max.y); vertices[11] = new Vector3(rect.max.x, rect.min.y);

                msh.vertices = vertices;
                msh.RecalculateBounds();
                // A zero-size rect hides the dark mesh, and through Hide also switches the focus
                // blocker back on.
                if (rect.size.magnitude > Single.Epsilon) Show();
                else Hide();

                Position = Viewport<ViewUI>.ViewportToWorld(new Vector3(0, 0, 0.9f), 3);
            }

            /// <summary>
            /// Switches the focus blocker off for true and on for false. For true it then attaches
            /// a one-shot listener to the first match among a canvas Button, a ScreenButton and,
            /// failing both, the fullscreen button manager.
            /// </summary>
            public void IsButton(bool value)
            {
                focusButton.gameObject.SetActive(!value);
                if (value)
                {
                    // Both raycasts take viewport coordinates from 0 to 1.
                    var fromPos = Viewport<ViewUI>.WorldToViewport(focusButton.WorldCenter);
                    var btn = RaycastCanvasButton(fromPos);
                    if (btn)
                    {
                        UnityEngine.Events.UnityAction act = null;
                        // The listener is declared before it is assigned so the lambda can remove
                        // itself: it fires once and detaches before calling the focus callback.
                        act = () =>
                        {
                            btn.onClick.RemoveListener(act);
                            InvokeFocusCallback();
                        };

                        btn.onClick.AddListener(act);
                    }
                    else
                    {
                        var screenBtn = RaycastScreenButton(fromPos);

                        ScreenButton.Listener listener = null;
                        // Only Click events unsubscribe and call back; other button events are
                        // ignored and leave the listener in place.
                        listener = new ScreenButton.Listener((obj) =>
                        {
                            switch (obj)
                            {
                                case ScreenButton.ButtonEvent.Click:
                                    screenBtn.UnSubscribeDataOnly(listener);
                                    InvokeFocusCallback();
                                    break;
                            }

                        });
                        if (screenBtn)
                        {
                            screenBtn.SubscribeDataOnly(listener);
                        }
                        else
                        {
                            // With no button under the centre, the next fullscreen event calls the
                            // focus callback wherever it lands, since the point it gets is
                            // ignored.
                            MGUI.FullscreenButton.Listener fullListener = null;
                            fullListener = new MGUI.FullscreenButton.Listener((point) =>
                            {
                                Battle.GUI.ButtonUnitManager.SubscriberDataOnlyRemove(fullListener);
                                InvokeFocusCallback();
                            });
                            Battle.GUI.ButtonUnitManager.SubscriberDataOnlyAdd(fullListener);
                        }
                    }
                }
            }

            void InvokeFocusCallback()
            {
                if (focusCallback != null) focusCallback.Invoke();
            }

            /// <summary>
            /// Maps viewport coordinates to pixels; (0.5, 0.5) on a 1920x1080 screen gives (960,
            /// 540).
            /// </summary>
            UnityEngine.UI.Button RaycastCanvasButton(Vector2 viewPosition)
            {
                PointerEventData pointer = new PointerEventData(EventSystem.current);
                pointer.position = new Vector2(Screen.width * viewPosition.x, Screen.height * viewPosition.y);
                List<RaycastResult> list = new List<RaycastResult>();
                EventSystem.current.RaycastAll(pointer, list);

                // Results are checked in the order RaycastAll returns them, and the first hit with
                // a Button on itself or a parent wins.
                for (int i = 0, count = list.Count; i < count; i++)
                {
                    var btn = list[i].gameObject.GetComponent<UnityEngine.UI.Button>();
                    if (btn != null) return btn;
                    btn = list[i].gameObject.GetComponentInParent<UnityEngine.UI.Button>();
                    if (btn != null) return btn;
                }
                return null;
            }

            public ScreenButton RaycastScreenButton(Vector2 viewPosition)
            {
                var results = View.SphereViewsAll(viewPosition, focusButton.Radius);
                for (int i = 0, count = results.Length; i < count; i++)
                {
                    // A ScreenBlocker found before any ScreenButton ends the search with null, so
                    // a button under a blocker is not picked.
                    var flag = results[i].collider.GetComponent<ScreenBlocker>();
                    if (flag) return null;

                    ScreenButton button = results[i].collider.GetComponent<ScreenButton>();
                    if (button) return button;
                }
                return null;
            }

            /// <summary>
            /// Deactivating also clears both callbacks, so a new SetCallbacks is needed after the
            /// next activation.
            /// </summary>
            public void SetActive(bool value)
            {
                if (value)
                {
                    ScreenTouchManager.Subscribe(this);
                }
                else
                {
                    ScreenTouchManager.UnSubscribe(this);
                    focusCallback = null;
                    outsideCallback = null;
                }
                gameObject.SetActive(value);

            }

            /// <summary>
            /// Only the renderer goes off; the band colliders stay active and keep blocking
            /// touches.
            /// </summary>
            public void Hide()
            {
                blackScreenRenderer.enabled = false;
                IsButton(false);
            }

            public void Show()
            {
                touchSet.Clear();
                blackScreenRenderer.enabled = true;
            }
        }
    }

}
