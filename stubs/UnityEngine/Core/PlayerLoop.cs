// Engine stand-in: the frame loop, the behaviour lifecycle, destruction and scene loading (what the Unity player does between frames).
// The host program and the tests drive it: they hand in the scene table and call Step once a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        // Scene name -> builds that scene's root objects (Application.LoadLevel).
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();

        // Folder of the files Resources.Load reads (002_Assets/Resources, copied beside the program).
        public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");

        // Application.persistentDataPath: where PlayerPrefs and downloaded files live.
        public static string DataPath = Environment.GetEnvironmentVariable("MAISON_DATA")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Maison");

        static readonly List<GameObject> sceneObjects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<KeyValuePair<float, Object>> timedDestroys = new List<KeyValuePair<float, Object>>();
        static readonly List<KeyValuePair<string, AsyncOperation>> levelLoads = new List<KeyValuePair<string, AsyncOperation>>();
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> messages = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        public static void Step(float deltaTime)
        {
            Time.Advance(deltaTime);
            Input.BeginFrame();
            // Only Start, Update and LateUpdate are sent each frame; this loop never calls
            // FixedUpdate, OnGUI or the other per-frame messages that Unity sends.
            MonoBehaviour[] snapshot = behaviours.ToArray();
            foreach (MonoBehaviour b in snapshot)
                if (!b.started && b.isActiveAndEnabled)
                {
                    b.started = true;
                    object result = Send(b, "Start");
                    if (result is IEnumerator) b.StartCoroutine((IEnumerator)result);
                }
            foreach (MonoBehaviour b in snapshot)
                if (b.started && b.isActiveAndEnabled) Send(b, "Update");
            foreach (MonoBehaviour b in snapshot)
                foreach (Coroutine c in b.coroutines.ToArray())
                    if (!c.done && c.Ready()) c.Advance();
            foreach (MonoBehaviour b in snapshot)
                if (b.started && b.isActiveAndEnabled) Send(b, "LateUpdate");
            EndOfFrame();
        }

        // What Unity does when the application quits: PlayerPrefs are written.
        public static void Quit() { PlayerPrefs.Save(); }

        // Places an object in the loaded scene as a scene file would: the component with its serialized engine-object
        // fields holding blank objects, the values the setup gives, then awake.
        public static T Spawn<T>(string name, Action<T> setup = null, Transform parent = null) where T : Component
        {
            GameObject go = new GameObject(name);
            go.activeSelfFlag = false;
            if (parent != null) go.transform.SetParent(parent, false);
            T component = (T)Cloner.Fill(go, typeof(T), 0);
            if (setup != null) setup(component);
            go.SetActive(true);
            return component;
        }

        static void EndOfFrame()
        {
            for (int i = timedDestroys.Count - 1; i >= 0; i--)
                if (timedDestroys[i].Key <= Time.time)
                {
                    destroyQueue.Add(timedDestroys[i].Value);
                    timedDestroys.RemoveAt(i);
                }
            while (destroyQueue.Count > 0)
            {
                Object o = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                DestroyNow(o);
            }
            while (levelLoads.Count > 0)
            {
                KeyValuePair<string, AsyncOperation> load = levelLoads[0];
                levelLoads.RemoveAt(0);
                BuildScene(load.Key, load.Value);
            }
        }

        internal static IEnumerable<GameObject> SceneObjects() { return sceneObjects.ToArray(); }

        internal static void Register(GameObject go) { sceneObjects.Add(go); }

        internal static void LoadLevel(string name, AsyncOperation operation)
        {
            // A scene missing from the table throws here, at the call. Unity instead logs an error
            // that the scene is not in the build settings and loads nothing.
            if (!Scenes.ContainsKey(name)) throw new ArgumentException("Scene '" + name + "' is not in the scene table");
            levelLoads.Add(new KeyValuePair<string, AsyncOperation>(name, operation));
        }

        static void BuildScene(string name, AsyncOperation operation)
        {
            if (!operation.additive)
                foreach (GameObject go in sceneObjects.ToArray())
                    if (go.transform.parent == null && !go.keepOnLoad && !go.isAsset) DestroyNow(go);
            Application.loadedLevelName = name;
            Scenes[name]();
            operation.Finish();
        }

        // --- lifecycle ---

        internal static object Send(MonoBehaviour b, string message)
        {
            MethodInfo method = Message(b.GetType(), message);
            if (method == null) return null;
            try
            {
                return method.Invoke(b, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        static MethodInfo Message(Type type, string message)
        {
            Dictionary<string, MethodInfo> table;
            if (!messages.TryGetValue(type, out table)) messages[type] = table = new Dictionary<string, MethodInfo>();
            MethodInfo method;
            if (table.TryGetValue(message, out method)) return method;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (method != null) break;
            }
            return table[message] = method;
        }

        internal static void ComponentAdded(Component component)
        {
            MonoBehaviour b = component as MonoBehaviour;
            if (b != null && component.gameObject.activeInHierarchy) Activate(b);
        }

        static void Activate(MonoBehaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                behaviours.Add(b);
                Send(b, "Awake");
            }
            if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Send(b, "OnEnable");
        }

        internal static void EnabledChanged(Behaviour behaviour)
        {
            MonoBehaviour b = behaviour as MonoBehaviour;
            if (b == null || !b.gameObject.activeInHierarchy) return;
            if (!b.awoken || b.enabled) Activate(b);
            else Send(b, "OnDisable");
        }

        // Called after a change that may have switched go's activeInHierarchy (SetActive, SetParent).
        internal static void ActivationChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (was != now) Propagate(go.transform, now);
        }

        static void Propagate(Transform t, bool active)
        {
            GameObject go = t.gameObject;
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (b == null || b.destroyed) continue;
                if (active) Activate(b);
                else if (b.awoken)
                {
                    b.StopAllCoroutines();
                    if (b.enabled) Send(b, "OnDisable");
                }
            }
            if (active && !go.activeInHierarchy) return;   // it went inactive in its Awake: its children wake when it is activated, as in Unity
            foreach (Transform child in t.children.ToArray())
                if (child.gameObject.activeSelf) Propagate(child, active);   // a child inactive itself neither wakes nor is disabled, as in Unity
        }

        // --- destruction ---

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (ReferenceEquals(obj, null)) return;
            if (t > 0f) timedDestroys.Add(new KeyValuePair<float, Object>(Time.time + t, obj));
            else if (!destroyQueue.Contains(obj)) destroyQueue.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                Transform parent = go.transform.parent;
                DestroyTree(go.transform);
                if (parent != null) parent.children.Remove(go.transform);
                go.transform.parentTransform = null;
                return;
            }
            Component component = obj as Component;
            if (component is Transform)
            {
                DestroyNow(component.gameObject);
                return;
            }
            if (component != null)
            {
                DestroyComponent(component);
                component.gameObject.components.Remove(component);
                return;
            }
            obj.destroyed = true;
        }

        static void DestroyTree(Transform t)
        {
            foreach (Transform child in t.children.ToArray()) DestroyTree(child);
            GameObject go = t.gameObject;
            foreach (Component c in go.components.ToArray()) DestroyComponent(c);
            go.destroyed = true;
            sceneObjects.Remove(go);
        }

        static void DestroyComponent(Component c)
        {
            MonoBehaviour b = c as MonoBehaviour;
            if (b != null && b.awoken && !b.destroyed)
            {
                b.StopAllCoroutines();
                if (b.enabled && b.gameObject.activeInHierarchy) Send(b, "OnDisable");
                Send(b, "OnDestroy");
                behaviours.Remove(b);
            }
            c.destroyed = true;
        }
    }
}
