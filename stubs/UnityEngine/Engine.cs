// Stand-in for the game engine's player loop, coroutines, scene loading, time, input, resources and
// the little physics the game needs (gravity for a released body, trigger messages between
// touching colliders): a plain replacement that lets the project's scripts run; it is not the
// engine. The class Engine holds the stand-in's own entries for the example and the tests: the
// frame step, prefabs kept out of the scene, scene content registered under a scene name, a key
// released for one frame, an input axis's value and the editor's context menu.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly HashSet<KeyCode> releasedKeys = new HashSet<KeyCode>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        internal static int frameCount;
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<KeyValuePair<string, bool>> pendingLoads = new List<KeyValuePair<string, bool>>();
        static readonly List<MonoBehaviour> pendingAwake = new List<MonoBehaviour>();
        static int holdAwake;

        /// <summary>
        /// The content a scene of this name holds, built when the scene loads.
        /// </summary>
        public static void RegisterScene(string name, Action content)
        {
            scenes[name] = content;
        }

        /// <summary>
        /// An object outside the scene: no lifecycle, not found by FindObjectOfType; Instantiate
        /// copies it into the scene.
        /// </summary>
        public static GameObject Prefab(string name)
        {
            GameObject prefab = new GameObject(name);
            prefab.isPrefab = true;
            return prefab;
        }

        /// <summary>
        /// The key counts as released during the next frame only.
        /// </summary>
        public static void ReleaseKey(KeyCode key)
        {
            releasedKeys.Add(key);
        }

        /// <summary>
        /// The value Input.GetAxis gives for that axis until it is set again.
        /// </summary>
        public static void SetAxis(string name, float value)
        {
            axes[name] = value;
        }

        public static void RunContextMenu(Component target, string item)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                foreach (MethodInfo method in type.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    ContextMenu menu = method.GetCustomAttribute<ContextMenu>();
                    if (menu != null && menu.menuItem == item)
                    {
                        method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Empties the scene and restarts the clocks, for a test that starts anew.
        /// </summary>
        public static void Reset()
        {
            Unload();
            coroutines.Clear();
            pendingLoads.Clear();
            pendingAwake.Clear();
            releasedKeys.Clear();
            axes.Clear();
            touching.Clear();
            Time.Reset();
            Application.quitRequested = false;
        }

        /// <summary>
        /// One frame: pending scene loads, then Start for new behaviours, Update for the enabled
        /// ones on active objects, physics, then the coroutines whose wait is over.
        /// </summary>
        public static void Step(float seconds)
        {
            List<KeyValuePair<string, bool>> loads = pendingLoads.ToList();
            pendingLoads.Clear();
            foreach (KeyValuePair<string, bool> load in loads)
            {
                if (!load.Value) Unload();
                Action content;
                if (scenes.TryGetValue(load.Key, out content))
                    Hold(content);
            }

            frameCount++;
            Time.Advance(seconds);

            for (List<MonoBehaviour> fresh = Running(false); fresh.Count > 0; fresh = Running(false))
            {
                foreach (MonoBehaviour behaviour in fresh)
                {
                    if (behaviour.started || !Runs(behaviour)) continue;
                    behaviour.started = true;
                    Call(behaviour, "Start", null);
                }
            }
            foreach (MonoBehaviour behaviour in Running(true))
            {
                if (Runs(behaviour)) Call(behaviour, "Update", null);
            }
            Fall();
            Trigger();
            foreach (Coroutine routine in coroutines.ToList())
            {
                if (routine.Due) routine.Resume();
            }
            coroutines.RemoveAll(routine => routine.stopped);
            releasedKeys.Clear();
        }

        /// <summary>
        /// A body with gravity on and not kinematic gains 9.81 units/s of downward speed each
        /// second; there is no ground.
        /// </summary>
        static void Fall()
        {
            foreach (Rigidbody body in ActiveComponents().OfType<Rigidbody>())
            {
                if (!body.useGravity || body.isKinematic)
                {
                    body.velocity = Vector3.zero;
                    continue;
                }
                body.velocity = body.velocity + new Vector3(0, -9.81f * Time.deltaTime, 0);
                body.transform.position = body.transform.position + body.velocity * Time.deltaTime;
            }
        }

        /// <summary>
        /// Two active colliders, at least one a trigger, touch while the position of one lies inside
        /// the other; both objects hear OnTriggerEnter when a pair starts touching and
        /// OnTriggerExit when it stops. A pair with a collider gone or inactive is dropped unheard.
        /// </summary>
        static void Trigger()
        {
            List<Collider> colliders = ActiveComponents().OfType<Collider>().OrderBy(c => c.GetInstanceID()).ToList();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if ((a.isTrigger || b.isTrigger) && (a.Contains(b.transform.position) || b.Contains(a.transform.position)))
                        now.Add((a, b));
                }
            }
            foreach ((Collider a, Collider b) in now.Where(pair => !touching.Contains(pair)).ToList())
                Touch(a, b, "OnTriggerEnter");
            foreach ((Collider a, Collider b) in touching.Where(pair => !now.Contains(pair)).ToList())
                Touch(a, b, "OnTriggerExit");
            touching = now;
        }

        /// <summary>
        /// Each side hears the message while both are still there: the first may swallow the other.
        /// </summary>
        static void Touch(Collider a, Collider b, string message)
        {
            Func<bool> bothThere = () => a && b && a.gameObject.activeInHierarchy && b.gameObject.activeInHierarchy;
            if (bothThere()) SendMessage(a.gameObject, message, b, SendMessageOptions.DontRequireReceiver);
            if (bothThere()) SendMessage(b.gameObject, message, a, SendMessageOptions.DontRequireReceiver);
        }

        internal static void LoadScene(string name, bool additive)
        {
            pendingLoads.Add(new KeyValuePair<string, bool>(name, additive));
        }

        static void Unload()
        {
            foreach (GameObject root in SceneObjects().Where(go => go.transform.parent == null).ToList())
                Destroy(root);
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            return objects.Where(go => go.inScene);
        }

        /// <summary>
        /// The components of the scene's active objects.
        /// </summary>
        internal static IEnumerable<Component> ActiveComponents()
        {
            return SceneObjects().Where(go => go.activeInHierarchy).SelectMany(go => go.components);
        }

        static List<MonoBehaviour> Running(bool started)
        {
            return ActiveComponents().OfType<MonoBehaviour>().Where(b => b.enabled && b.awoken && b.started == started).ToList();
        }

        static bool Runs(MonoBehaviour behaviour)
        {
            return behaviour && behaviour.enabled && behaviour.awoken && behaviour.gameObject.inScene && behaviour.gameObject.activeInHierarchy;
        }

        /// <summary>
        /// Runs a method of that name found on the class or its bases, private included, with no
        /// parameter or with the value; says whether there was one.
        /// </summary>
        static bool Call(MonoBehaviour behaviour, string name, object value)
        {
            for (Type type = behaviour.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                MethodInfo method = type.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
                if (method == null) continue;
                object[] args = method.GetParameters().Length == 0 ? null : new[] { value };
                method.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, args, null);
                return true;
            }
            return false;
        }

        internal static void SendMessage(GameObject target, string name, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (MonoBehaviour behaviour in target.components.OfType<MonoBehaviour>().ToList())
                received |= Call(behaviour, name, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                throw new MissingMethodException(target.name, name);
        }

        static void Hold(Action build)
        {
            holdAwake++;
            try { build(); }
            finally { holdAwake--; }
            if (holdAwake == 0) FlushAwake();
        }

        static void FlushAwake()
        {
            List<MonoBehaviour> list = pendingAwake.ToList();
            pendingAwake.Clear();
            foreach (MonoBehaviour behaviour in list)
            {
                GameObject go = behaviour.gameObject;
                if (behaviour && !behaviour.awoken && go.inScene && go.activeInHierarchy) Wake(behaviour);
            }
        }

        static void Wake(MonoBehaviour behaviour)
        {
            if (!behaviour.awoken)
            {
                behaviour.awoken = true;
                Call(behaviour, "Awake", null);
            }
            if (behaviour.enabled) Call(behaviour, "OnEnable", null);
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            Component component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = go;
            go.components.Add(component);
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (behaviour != null)
            {
                pendingAwake.Add(behaviour);
                if (holdAwake == 0) FlushAwake();
            }
            return component;
        }

        static IEnumerable<MonoBehaviour> Behaviours(GameObject go)
        {
            IEnumerable<MonoBehaviour> own = go.components.OfType<MonoBehaviour>().ToList();
            foreach (Transform child in go.transform)
            {
                if (child.gameObject.activeSelf) own = own.Concat(Behaviours(child.gameObject));
            }
            return own;
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            if (!go.inScene || wasActive == go.activeInHierarchy) return;
            foreach (MonoBehaviour behaviour in Behaviours(go))
            {
                if (wasActive)
                {
                    if (behaviour.awoken && behaviour.enabled) Call(behaviour, "OnDisable", null);
                }
                else
                {
                    Wake(behaviour);
                }
            }
        }

        internal static void EnabledChanged(Behaviour behaviour)
        {
            MonoBehaviour mono = behaviour as MonoBehaviour;
            if (mono == null || !mono.awoken || !mono.gameObject.inScene || !mono.gameObject.activeInHierarchy) return;
            Call(mono, mono.enabled ? "OnEnable" : "OnDisable", null);
        }

        internal static void Destroy(Object obj)
        {
            if (!obj) return;
            GameObject go = obj as GameObject;
            if (go == null)
            {
                Component component = (Component)obj;
                Release(component);
                component.gameObject.components.Remove(component);
                return;
            }
            foreach (Transform child in go.transform)
                Destroy(child.gameObject);
            foreach (Component component in go.components.ToList())
                Release(component);
            go.transform.SetParent(null);
            go.destroyed = true;
            objects.Remove(go);
        }

        static void Release(Component component)
        {
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (behaviour != null && behaviour.awoken && behaviour.gameObject.inScene)
            {
                if (behaviour.enabled && behaviour.gameObject.activeInHierarchy) Call(behaviour, "OnDisable", null);
                Call(behaviour, "OnDestroy", null);
            }
            component.destroyed = true;
        }

        /// <summary>
        /// Copies the object, its children and its components' public and serialized fields;
        /// references that point inside the original point at the copy's own objects.
        /// </summary>
        internal static GameObject Clone(GameObject original, Vector3 position, Quaternion rotation)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = null;
            Hold(() =>
            {
                copy = CopyObject(original, null, map);
                foreach (KeyValuePair<Object, Object> pair in map)
                {
                    if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
                }
                copy.transform.position = position;
                copy.transform.rotation = rotation;
            });
            return copy;
        }

        static GameObject CopyObject(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(parent == null ? original.name + "(Clone)" : original.name);
            copy.tag = original.tag;
            copy.layer = original.layer;
            copy.SetActive(original.activeSelf);
            copy.transform.SetParent(parent);
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.rotation = original.transform.rotation;
            copy.transform.localScale = original.transform.localScale;
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (Component component in original.components)
            {
                if (component is Transform) continue;
                Component added = AddComponent(copy, component.GetType());
                if (component is Behaviour) ((Behaviour)added).enabled = ((Behaviour)component).enabled;
                map[component] = added;
            }
            foreach (Transform child in original.transform)
                CopyObject(child.gameObject, copy.transform, map);
            return copy;
        }

        static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            for (Type type = from.GetType(); type != null; type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (field.IsInitOnly) continue;
                    if (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null) continue;
                    field.SetValue(to, Remap(field.GetValue(from), map));
                }
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            Object reference = value as Object;
            Object mapped;
            if (reference != null)
                return map.TryGetValue(reference, out mapped) ? mapped : reference;
            Array array = value as Array;
            if (array == null || !typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
                return value;
            Array copy = (Array)array.Clone();
            for (int i = 0; i < copy.Length; i++)
                copy.SetValue(Remap(copy.GetValue(i), map), i);
            return copy;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine(owner, routine);
            coroutines.Add(coroutine);
            coroutine.Resume();
            return coroutine;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float seconds) { this.seconds = seconds; }
    }

    /// <summary>
    /// Runs to its next yield when resumed; a stopped coroutine, or one whose object is gone or
    /// inactive, is never resumed again.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        internal bool stopped;
        int frame;
        float resumeAt;
        bool realtime;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal bool Due
        {
            get { return frame < Engine.frameCount && (realtime ? Time.realtimeSinceStartup : Time.time) >= resumeAt; }
        }

        internal void Resume()
        {
            if (stopped || !owner || !owner.gameObject.activeInHierarchy || !routine.MoveNext())
            {
                stopped = true;
                return;
            }
            frame = Engine.frameCount;
            WaitForSeconds wait = routine.Current as WaitForSeconds;
            WaitForSecondsRealtime realtimeWait = routine.Current as WaitForSecondsRealtime;
            realtime = realtimeWait != null;
            resumeAt = wait != null ? Time.time + wait.seconds : realtime ? Time.realtimeSinceStartup + realtimeWait.seconds : 0;
        }
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }

        internal static void Advance(float seconds)
        {
            unscaledDeltaTime = seconds;
            deltaTime = seconds * timeScale;
            time += deltaTime;
            realtimeSinceStartup += seconds;
        }

        internal static void Reset()
        {
            timeScale = 1;
            time = deltaTime = unscaledDeltaTime = realtimeSinceStartup = 0;
        }
    }

    public static class Input
    {
        public static bool GetKeyUp(KeyCode key)
        {
            return Engine.releasedKeys.Contains(key);
        }

        /// <summary>
        /// The value the host set with Engine.SetAxis, 0 before.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            float value;
            return Engine.axes.TryGetValue(axisName, out value) ? value : 0;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Application
    {
        /// <summary>
        /// The stand-in's record that Quit was called.
        /// </summary>
        public static bool quitRequested;

        public static void Quit()
        {
            Console.WriteLine("Application.Quit");
            quitRequested = true;
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, GameObject> placeholders = new Dictionary<string, GameObject>();

        /// <summary>
        /// A TextAsset from Resources/&lt;path&gt;.json beside the program; a GameObject is a blank
        /// placeholder named after the path, as the art is missing.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(TextAsset))
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
                return File.Exists(file) ? new TextAsset { text = File.ReadAllText(file) } as T : null;
            }
            if (typeof(T) != typeof(GameObject)) return null;
            GameObject placeholder;
            if (!placeholders.TryGetValue(path, out placeholder))
            {
                placeholder = Engine.Prefab(path);
                placeholders[path] = placeholder;
            }
            return placeholder as T;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive,
    }

    public static class SceneManager
    {
        /// <summary>
        /// Done at the start of the next frame; a single load first destroys the scene's objects.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            Engine.LoadScene(sceneName, mode == LoadSceneMode.Additive);
        }
    }
}
