/*
 * Switches game scenes behind a loading screen and notifies callers once the target scenes are
 * loaded and every registered holder has released them. LoadScene shows the screen and loads the
 * Loading scene synchronously. It then hands the target to a persistent Loader, whose Update
 * unloads unused assets, loads the base scene additively and then each extra scene in queue order.
 * Loader completion and holder release both call SendLoadEvent, which fires only when both
 * conditions hold. Hiding the screen is a separate call.
 */
using UnityEngine;
using System.Collections.Generic;
using BriteVel;
namespace Root
{
    public static class SceneManager
    {
        public enum Scene
        {
            Welcome,
            House,
            Battle,
            BattleEndless,
            BattleQuest,
            Resource,
            Empty,
            Loading
        }

        /// <summary>
        /// Each LoadScene adds its subscriber here, and SendAndClear empties the list, so each
        /// subscriber receives one ready event.
        /// </summary>
        private static PublisherSingle<bool> publisher = new PublisherSingle<bool>();

        public static Scene CurrentScene { get; private set;}
        /// <summary>
        /// Objects that hold back the ready event. Because this is a set, an object registered
        /// twice needs only one unregister.
        /// </summary>
        private static HashSet<object> sceneReadyHolderSet = new HashSet<object>();
        /// <summary>
        /// Built in the static initializer, so it exists before any method of this class runs.
        /// </summary>
        private static Loader screen = MonoCached.Build<Loader>();

        public static void LoadScene(Scene sceneType, ISubscriberDataOnly<bool> subscriber)
        {
            LoadScene(sceneType, subscriber, false);
        }

        /// <summary>
        /// Loads the scene
        /// </summary>
        /// <param name="sceneType">Scene type</param>
        /// <param name="subscriber">Callback of scene ready</param>
        /// <param name="silent">Scene change without loading screen </param>
        public static void LoadScene(Scene sceneType, ISubscriberDataOnly<bool> subscriber, bool silent)
        {
            // A null subscriber still loads the scene and is only left out of the notification.
            if(subscriber != null)
            {
                publisher.Add(subscriber);
            }

            // Show does nothing while the screen is already active, so repeated loads do not pause
            // time or disable touch a second time.
            Show();

            screen.Visible(!silent);

            // This synchronous, non-additive load replaces the current scene. The Loader survives
            // it because its Awake marks it DontDestroyOnLoad.
            Application.LoadLevel(TypeToSceneName(Scene.Loading));

            string sceneOfType;
            string[] additionalScene = new string[0];

            switch(sceneType)
            {
                // Battle variants load the shared Battle scene first and their own scene on top:
                // BattleQuest gives base "Battle" and extras {"BattleQuest"}.
                case Scene.BattleEndless:
                case Scene.BattleQuest:
                    sceneOfType = TypeToSceneName(Scene.Battle);
                    additionalScene = new string[]{TypeToSceneName(sceneType)};
                    break;
                default:
                    sceneOfType = TypeToSceneName(sceneType);
                    break;
            }

            // Set before loading finishes, so CurrentScene already names the target while the
            // Loading scene is showing.
            CurrentScene = sceneType;
            screen.LoadLevel(sceneOfType, additionalScene);
        }

        /// <summary>
        /// Unlike LoadScene, this skips the loading screen, the asset unload and the ready event.
        /// </summary>
        public static void LoadInstantly(Scene sceneType)
        {
            Application.LoadLevel(TypeToSceneName(Scene.Loading)); //for warmup purpose only
            CurrentScene = sceneType;
            Application.LoadLevel(TypeToSceneName(sceneType));
        }

        static string TypeToSceneName(Scene sceneType)
        {
            switch(sceneType)
            {
                case Scene.Welcome:
                    return "Welcome";
                case Scene.House:
                    return "House";
                case Scene.Battle:
                    return "Battle";
                case Scene.BattleEndless:
                    return "BattleEndless";
                case Scene.BattleQuest:
                    return "BattleQuest";
                case Scene.Resource:
                    return "Resource";
                case Scene.Empty:
                    return "Empty";
                case Scene.Loading:
                    return "Loading";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Call before loading completes to delay the ready event until the matching
        /// UnRegisterSceneHolder.
        /// </summary>
        public static void RegisterSceneHolder(object holder)
        {
            sceneReadyHolderSet.Add(holder);
        }

        public static void UnRegisterSceneHolder(object holder)
        {
            sceneReadyHolderSet.Remove(holder);
            // The ready event comes from whichever finishes last: the Loader or the final holder.
            SendLoadEvent();
        }

        private static void SendLoadEvent()
        {
            // asyncType is None both before any load and after the last queued scene.
            // Unregistering while no load is pending therefore also publishes to any waiting
            // subscriber.
            if (sceneReadyHolderSet.Count == 0 && screen.asyncType == Loader.AsyncType.None)
            {
                publisher.SendAndClear(true);
            }
        }

        static void Show()
        {
            if(screen.gameObject.activeSelf == false)
            {
                screen.Active(true);
                ScreenTouchRaycaster.Deactivate(screen);
                TimeManager.Pause(screen);
                // Centers the screen in UI viewport coordinates. HideLoadingScreen passes the same
                // screen object to Activate and Resume to undo the raycaster and pause calls.
                Viewport<ViewUI>.SetObjectViewPos(screen, new Vector3(0.5f, 0.5f, 0f), 2);
            }
        }

        public static void HideLoadingScreen()
        {
            screen.Active(false);
            ScreenTouchRaycaster.Activate(screen);
            TimeManager.Resume(screen);
        }

        public static void WarmUp()
        {
            screen.WarmUp();
        }

        /// <summary>
        /// Runs the asynchronous steps from Update as a state machine kept in asyncType: Unload,
        /// then Load for the base scene and each extra scene, then None.
        /// </summary>
        class Loader : MonoCached
        {
            public enum AsyncType
            {
                None,
                Unload,
                Load
            }

            private AsyncOperation asyncOp;
            private Queue<string> additinalScene;
            /// <summary>
            /// Name of base level, which will be loaded
            /// </summary>
            private string loadLevelName = string.Empty;

            private LoadingScreen loadingAnimationObject;

            public AsyncType asyncType { get; private set; }

            public Loader()
            {
            }

            protected override void Awake()
            {
                base.Awake();

                asyncType = AsyncType.None;

                // Instantiates the loading animation prefab from resources. Visible and WarmUp
                // forward to it.
                loadingAnimationObject = GameObject.Instantiate(
                        Resources.Load<LoadingScreen>(
                            Settings.ResourcePath.Path(Settings.ResourcePath.ResourceFolder.LoadingScreen) +
                            "LoadingScreenContainer")
                    );

                GameObject.DontDestroyOnLoad(this);
            }

            public void Active(bool value)
            {
                // The animation is hidden before deactivation, so on the next activation it stays
                // hidden until Visible is called.
                if (!value)
                {
                    Visible(false);
                }

                gameObject.SetActive(value);
            }

            public void Visible(bool value)
            {
                loadingAnimationObject.IsVisible(value);
            }

            public void LoadLevel(string levelName, string[] additinalScene)
            {
                asyncOp = Resources.UnloadUnusedAssets();
                asyncType = AsyncType.Unload;
                loadLevelName = levelName;

                // An empty array leaves the queue empty, so loading ends right after the base
                // scene.
                this.additinalScene = new Queue<string>(additinalScene);

                // As resources are loaded on the "Loading" scene,
                // it's resources always stays, so we have to clear them
                enabled = true;
            }

            void Update()
            {
                switch (asyncType)
                {
                    case AsyncType.Unload:

                        // Unloading finishes before the base scene starts loading additively on
                        // top of the Loading scene.
                        if (asyncOp.isDone)
                        {
                            asyncOp = Application.LoadLevelAdditiveAsync(loadLevelName);
                            asyncType = AsyncType.Load;
                        }
                        break;
                    case AsyncType.Load:

                        if (asyncOp.isDone)
                        {
                            // The state stays Load while extras remain, so each finished operation
                            // starts the next one, and only the last one ends the load.
                            if (additinalScene.Count > 0)
                            {
                                asyncOp = Application.LoadLevelAdditiveAsync(additinalScene.Dequeue());
                            }
                            else
                            {
                                asyncType = AsyncType.None;
                                SendLoadEvent();

                                asyncOp = null; // now it could be garbage collected
                            }
                        }
                        break;
                }
            }

            public void WarmUp()
            {
                loadingAnimationObject.WarmUp();
            }

            private void DebugTextures(string prefix)
            {
                // The threshold counts pixels, not bytes: a 32x32 texture is left out and a 64x32
                // one is kept.
                int MB = 1024;
                Texture2D[] texures = Resources.FindObjectsOfTypeAll<Texture2D>();

                // Names are grouped by pixel count. SortedDictionary orders the keys ascending, so
                // the loop below walks from the largest size downward.
                SortedDictionary<int, List<string>> sortedTextures = new SortedDictionary<int, List<string>>();

                for (int i = 0; i < texures.Length; i++)
                {
                    Texture2D tex = texures[i];
                    int uvSize =
                        tex.height *
                        tex.width;
                    if (uvSize > MB)
                    {
                        List<string> textureNames;

                        if (!sortedTextures.TryGetValue(uvSize, out textureNames))
                        {
                            textureNames = new List<string>();
                            sortedTextures.Add(uvSize, textureNames);
                        }

                        textureNames.Add(
                            texures[i].name +
                            " size: " +
                            tex.width +
                            " x " +
                            tex.height +
                            " format: " +
                            tex.format
                        );
                    }
                }
                string debug = string.Empty;

                List<string>[] textureList = new List<string>[sortedTextures.Count];
                sortedTextures.Values.CopyTo(textureList, 0);

                for (int i = textureList.Length - 1; i > 0; i--)
                {
                    List<string> textures = textureList[i];
                    for (int j = 0; j < textures.Count; j++)
                    {
                        debug += "\n"  + textures[j];
                    }
                }

                Debug.Log(prefix + "\n" + debug);
            }

            private void DebugObjects()
            {
                // FindObjectsOfTypeAll also returns inactive objects and loaded assets, not only
                // objects placed in the scene.
                GameObject[] objects = Resources.FindObjectsOfTypeAll<GameObject>();
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                sb.AppendLine("Objects in the scene: ");
                for (int i = 0, c = objects.Length; i < c; ++i)
                {
                    sb.AppendLine(objects[i].name);
                }
                Debug.Log(sb.ToString());
            }

            private void DebugMeshes()
            {
                Mesh[] meshes = Resources.FindObjectsOfTypeAll<Mesh>();
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                sb.AppendLine("Meshes in the scene: ");
                for (int i = 0, c = meshes.Length; i < c; ++i)
                {
                    sb.AppendLine(meshes[i].name);
                }

                Debug.Log(sb.ToString());
            }

            private void DebugMaterials()
            {
                Material[] materials = Resources.FindObjectsOfTypeAll<Material>();
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                sb.AppendLine("Materials in the scene: ");
                for (int i = 0, c = materials.Length; i != c; ++i)
                {
                    Material mat = materials[i];
                    string tmp = mat.name + " texture: ";
                    // Checked first because reading mainTexture on a shader without _MainTex logs
                    // an error.
                    if (mat.HasProperty("_MainTex"))
                    {
                        tmp += mat.mainTexture;
                    }
                    sb.AppendLine(tmp);
                }

                Debug.Log(sb.ToString());
            }
        }
    }
}
