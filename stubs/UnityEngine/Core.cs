// Stand-in for the Unity engine: objects, messages, coroutines, time, application and the frame loop. Written from the game scripts' calls; not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    #region Attributes
    /// <summary>
    /// Imitates Unity's core runtime so game scripts can run without the engine. It covers Object
    /// lifetime and null comparison, GameObject and component trees, message methods found and
    /// called by reflection, coroutines and yield instructions, time, logging and a few platform
    /// classes. The static Engine class drives everything through Step, which advances time by a
    /// fixed frame step. Each Step runs Start, FixedUpdate with physics, Update, coroutines,
    /// animation and navigation, LateUpdate, queued destruction and finished async operations, in
    /// that order. Scenes, the behaviour and coroutine registries and the version counter behind
    /// the active-object cache are process-wide static state, which Engine.Reset clears.
    /// Instantiate goes through Cloner, which copies serialized fields by reflection and remaps
    /// references that point inside the cloned tree.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class PropertyAttribute : Attribute { }
    public sealed class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
    /// <summary>
    /// RangeAttribute keeps neither min nor max in this stub, unlike Unity, where both are readable
    /// fields.
    /// </summary>
    public sealed class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
    public sealed class TooltipAttribute : PropertyAttribute { public TooltipAttribute(string tooltip) { } }
    public sealed class SpaceAttribute : PropertyAttribute { public SpaceAttribute() { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute { public readonly Type[] Types; public RequireComponent(params Type[] types) { Types = types; } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute { public string fileName { get; set; } public string menuName { get; set; } public int order { get; set; } }
    #endregion

    /// <summary>Stand-in only: components that show text in Engine.Dump.</summary>
    public interface IDumpable { string DumpText(); }

    public enum Space { World, Self }
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }
    public enum CursorLockMode { None, Locked, Confined }
    public enum CursorMode { Auto, ForceSoftware }

    #region Object
    public class Object
    {
        static int s_nextId;
        readonly int m_id = ++s_nextId;
        internal bool m_destroyed;
        string m_name = "";

        public virtual string name { get => m_name; set => m_name = value ?? ""; }
        public int GetInstanceID() => m_id;
        public override string ToString() => $"{name} ({GetType().FullName})";
        public override int GetHashCode() => m_id;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && !Alive(this);

        internal static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.m_destroyed;
        public static implicit operator bool(Object o) => Alive(o);
        public static bool operator ==(Object a, Object b)
        {
            if (ReferenceEquals(a, b)) return true;
            if (ReferenceEquals(a, null)) return !Alive(b);
            if (ReferenceEquals(b, null)) return !Alive(a);
            return false;
        }
        public static bool operator !=(Object a, Object b) => !(a == b);

        /// <summary>Copy of a non-GameObject object (assets): serialized fields copied.</summary>
        internal virtual Object CloneAsset()
        {
            var clone = (Object)Activator.CreateInstance(GetType(), true);
            Cloner.CopyFields(this, clone, null);
            clone.name = name;
            return clone;
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Instantiate(original, null, false, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Instantiate(original, parent, false);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
            => (T)Cloner.Instantiate(original, parent, worldPositionStays, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
            => (T)Cloner.Instantiate(original, parent, true, position, rotation);

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (!Alive(obj)) return;
            if (obj is GameObject || obj is Component) Engine.QueueDestroy(obj, Time.time + t);
            else obj.m_destroyed = true;
        }
        public static void DestroyImmediate(Object obj) { if (Alive(obj)) Engine.DestroyNow(obj); }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            go.transform.root.gameObject.MoveToScene(Engine.DontDestroyScene);
        }
        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            if (typeof(GameObject) == typeof(T)) return Engine.ActiveObjects().Cast<T>().ToArray();
            return Engine.ActiveObjects().SelectMany(g => g.m_components).Where(c => !c.m_destroyed && (c is not Behaviour b || b.enabled)).OfType<T>().ToArray();
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.Awoken();
            return so;
        }
        internal void Awoken() { Engine.Call(this, "Awake"); Engine.Call(this, "OnEnable"); }
        internal override Object CloneAsset() { var so = (ScriptableObject)base.CloneAsset(); so.Awoken(); return so; }
    }
    #endregion

    #region GameObject
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal Transform m_transform;
        internal bool m_activeSelf = true;
        internal bool m_isAssetRoot;
        internal SceneData m_scene;                // set on roots only

        /// <summary>
        /// Any integer is accepted as a layer here, while Unity rejects values outside 0 to 31 with
        /// an error.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is accepted as a tag in this stub, whereas Unity throws when the tag is not
        /// defined in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, Type.EmptyTypes) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Type transformType = components.FirstOrDefault(t => typeof(Transform).IsAssignableFrom(t)) ?? typeof(Transform);
            m_transform = (Transform)Engine.NewComponent(transformType);
            m_transform.m_go = this;
            m_components.Add(m_transform);
            if (Engine.s_assetMode) m_isAssetRoot = true;
            else MoveToScene(Engine.TargetScene());
            foreach (Type t in components) if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        public Transform transform => m_transform;
        public bool activeSelf => m_activeSelf;
        public bool activeInHierarchy => !m_destroyed && m_activeSelf &&
            (m_transform.m_parent != null ? m_transform.m_parent.gameObject.activeInHierarchy : !m_isAssetRoot && m_scene != null && m_scene.loaded);
        public Scene scene => new Scene(m_transform.root.gameObject.m_scene);
        internal bool IsAsset => m_transform.root.gameObject.m_isAssetRoot;
        internal SceneData SceneData => m_transform.root.gameObject.m_scene;

        internal void MoveToScene(SceneData scene)
        {
            Engine.s_version++;
            m_scene?.roots.Remove(this);
            m_scene = scene;
            if (scene != null && !scene.roots.Contains(this)) scene.roots.Add(this);
        }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value || m_destroyed) return;
            Engine.s_version++;
            bool was = activeInHierarchy;
            m_activeSelf = value;
            bool now = activeInHierarchy;
            if (was == now) return;
            if (now) Engine.WakeTree(this);
            else Engine.SleepTree(this);
        }

        #region Components
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            Engine.s_version++;
            foreach (RequireComponent req in type.GetCustomAttributes<RequireComponent>(true))
                foreach (Type t in req.Types)
                    if (t != null && GetComponent(t) == null) AddComponent(t);
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type.IsInstanceOfType(m_transform)) return m_transform;
                var replacement = (Transform)Engine.NewComponent(type);
                replacement.m_go = this;
                replacement.TakeOver(m_transform);
                m_components[m_components.IndexOf(m_transform)] = replacement;
                m_transform = replacement;
                return replacement;
            }
            var c = Engine.NewComponent(type);
            c.m_go = this;
            m_components.Add(c);
            Engine.Added(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => m_components.FirstOrDefault(c => !c.m_destroyed && type.IsInstanceOfType(c));
        public T[] GetComponents<T>() => m_components.Where(c => !c.m_destroyed).OfType<T>().ToArray();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            void Walk(GameObject g)
            {
                if (!includeInactive && !g.activeInHierarchy && !g.IsAsset) return;
                list.AddRange(g.GetComponents<T>());
                foreach (Transform child in g.m_transform.m_children.ToArray()) Walk(child.gameObject);
            }
            Walk(this);
            return list.ToArray();
        }
        public T GetComponentInParent<T>(bool includeInactive = false) => GetComponentsInParent<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            for (Transform t = m_transform; t != null; t = t.m_parent)
                if (includeInactive || t.gameObject.activeInHierarchy || IsAsset) list.AddRange(t.gameObject.GetComponents<T>());
            return list.ToArray();
        }
        #endregion

        public static GameObject Find(string name)
        {
            if (!name.Contains('/')) return Engine.FindActive(name);
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject root in Engine.ActiveRoots())
                if (root.name == parts[0])
                {
                    Transform t = parts.Length == 1 ? root.transform : root.transform.Find(string.Join("/", parts.Skip(1)));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
            return null;
        }
    }
    #endregion

    #region Component, Behaviour, MonoBehaviour
    public class Component : Object
    {
        internal GameObject m_go;
        internal bool m_awoken;

        public GameObject gameObject => m_go;
        public Transform transform => m_go?.m_transform;
        public override string name { get => m_go?.name; set { if (m_go != null) m_go.name = value; } }
        /// <summary>
        /// A tag that is not defined simply compares unequal here, unlike Unity, which reports an
        /// error for an undefined tag.
        /// </summary>
        public bool CompareTag(string tag) => m_go.tag == tag;

        public T GetComponent<T>() => m_go.GetComponent<T>();
        public T[] GetComponents<T>() => m_go.GetComponents<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>(bool includeInactive = false) => m_go.GetComponentInParent<T>(includeInactive);

        /// <summary>Stand-in hook: a clone made by Instantiate gets its own copies of mutable state.</summary>
        internal virtual void OnCloned(Component original) { }
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;
        internal bool m_enabledCalled;
        internal bool m_started;

        public bool enabled
        {
            get => m_enabled;
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                if (m_go == null || !m_awoken || m_destroyed) return;
                if (value && m_go.activeInHierarchy) Engine.Wake(this);
                else if (!value && m_enabledCalled) { m_enabledCalled = false; Engine.Call(this, "OnDisable"); }
            }
        }
        public bool isActiveAndEnabled => m_enabled && m_go != null && m_go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (m_go == null || !m_go.activeInHierarchy || m_destroyed)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            Engine.s_coroutines.Add(co);
            co.Advance();
            return co;
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null && routine.m_owner == this) routine.Stop(); }
        public void StopAllCoroutines()
        {
            foreach (Coroutine co in Engine.s_coroutines) if (co.m_owner == this) co.Stop();
        }
    }
    #endregion

    #region Coroutines and yield instructions
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_owner;
        internal readonly IEnumerator m_root;
        readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal object m_wait;
        internal float m_until;
        internal int m_frame;
        internal bool m_done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { m_owner = owner; m_root = routine; m_stack.Push(routine); }

        internal void Stop() { m_done = true; m_stack.Clear(); }

        /// <summary>True when the thing it waits on lets it go on in the given phase.</summary>
        internal bool Ready(bool endOfFrame, bool fixedStep)
        {
            if (m_done) return false;
            switch (m_wait)
            {
                case WaitForEndOfFrame _: return endOfFrame;
                case WaitForFixedUpdate _: return fixedStep;
                default:
                    if (endOfFrame || fixedStep) return false;
                    break;
            }
            if (Time.frameCount <= m_frame) return false;
            switch (m_wait)
            {
                case WaitForSeconds _: return Time.time >= m_until;
                case Coroutine c: return c.m_done;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }

        internal void Advance()
        {
            m_wait = null;
            while (!m_done)
            {
                if (m_stack.Count == 0) { m_done = true; return; }
                IEnumerator e = m_stack.Peek();
                bool moved;
                try { moved = e.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); Stop(); return; }
                if (m_done) return;
                if (!moved) { m_stack.Pop(); continue; }
                object y = e.Current;
                if (y is IEnumerator nested) { m_stack.Push(nested); continue; }
                if (y is Coroutine c && c.m_done) continue;
                if (y is AsyncOperation op && op.isDone) continue;
                m_wait = y;
                m_frame = Time.frameCount;
                if (y is WaitForSeconds w) m_until = Time.time + w.m_seconds;
                return;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction { internal readonly float m_seconds; public WaitForSeconds(float seconds) { m_seconds = seconds; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    /// <summary>Yielded as a nested enumerator: waits while keepWaiting is true (checked once a frame).</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_predicate;
        public WaitUntil(Func<bool> predicate) { m_predicate = predicate; }
        public override bool keepWaiting => !m_predicate();
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_predicate;
        public WaitWhile(Func<bool> predicate) { m_predicate = predicate; }
        public override bool keepWaiting => m_predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        internal Action m_action;
        internal int m_readyFrame;
        bool m_isDone;
        public bool isDone => m_isDone;
        /// <summary>
        /// Progress here jumps from 0, or from 0.9 while activation is held back, straight to 1,
        /// whereas Unity reports loading progress that rises toward 0.9.
        /// </summary>
        public float progress => m_isDone ? 1f : allowSceneActivation ? 0f : 0.9f;
        public bool allowSceneActivation { get; set; } = true;
        Action<AsyncOperation> m_completed;
        internal void Finish()
        {
            if (m_isDone) return;
            m_action?.Invoke();
            m_isDone = true;
            m_completed?.Invoke(this);
        }
    }
    #endregion

    #region Time, Debug, Application, Cursor, Screen
    public static class Time
    {
        internal static float s_fixedAccumulator;
        internal static bool s_inFixed;
        static float s_delta;
        /// <summary>
        /// Outside a fixed step, deltaTime is always the frame step times timeScale, 1/60 s at
        /// scale 1, rather than measured frame time as in Unity. Inside FixedUpdate it returns
        /// fixedDeltaTime, as Unity does.
        /// </summary>
        public static float deltaTime { get => s_inFixed ? fixedDeltaTime : s_delta; internal set => s_delta = value; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float fixedTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 1f / 60f;
        public static float timeScale { get; set; } = 1f;
        /// <summary>
        /// realtimeSinceStartup grows by the frame step on each Step instead of following the wall
        /// clock as in Unity, so it stands still between frames.
        /// </summary>
        public static float realtimeSinceStartup { get; internal set; }
        public static int frameCount { get; internal set; }
        public static int captureFramerate { get; set; }
        internal static float FrameStep => captureFramerate > 0 ? 1f / captureFramerate : 1f / 60f;
    }

    public static class Debug
    {
        static readonly object s_lock = new object();
        static string Text(object message) => message?.ToString() ?? "Null";
        static void Out(string text) { lock (s_lock) Console.Out.WriteLine(text); }
        static void Err(string text) { lock (s_lock) { Engine.ErrorCount++; Console.Out.Flush(); Console.Error.WriteLine(text); } }
        public static void Log(object message) => Out(Text(message));
        public static void LogWarning(object message) => Out("Warning: " + Text(message));
        public static void LogError(object message) => Err("Error: " + Text(message));
        public static void LogException(Exception exception) => Err("Exception: " + exception);
        /// <summary>Runs a call of game code; its exception is logged and the caller goes on.</summary>
        internal static void Guard(Action call) { try { call(); } catch (Exception ex) { LogException(ex); } }
        /// <summary>
        /// DrawLine does nothing in this stub; Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f, bool depthTest = true) { }
    }

    public static class Application
    {
        static readonly string s_root = Path.Combine(Path.GetTempPath(), "TorvotorWorld");
        static string Dir(string sub) { string p = Path.Combine(s_root, sub); Directory.CreateDirectory(p); return p; }
        /// <summary>
        /// The platform is chosen from the host operating system and is always a player value,
        /// never an editor one, unlike Unity running inside the editor.
        /// </summary>
        public static RuntimePlatform platform =>
            OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
        /// <summary>
        /// dataPath, persistentDataPath and streamingAssetsPath all point to folders under the
        /// system temp directory, created when first read. Unity instead reports the player's data
        /// and user-data locations.
        /// </summary>
        public static string dataPath => Dir("Data");
        public static string persistentDataPath => Dir("Persistent");
        public static string streamingAssetsPath => Dir(Path.Combine("Data", "StreamingAssets"));
        /// <summary>
        /// Quit only sets Engine.QuitRequested, which Engine.Run checks before each frame, and the
        /// process keeps running, unlike Unity, where the player shuts down.
        /// </summary>
        public static void Quit() { Engine.QuitRequested = true; }
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
        /// <summary>
        /// SetCursor does nothing here, and visible and lockState are only stored; in Unity they
        /// change the system cursor.
        /// </summary>
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen size is fixed at 1920 by 1080 here, unlike Unity, which reports the real
        /// window or display size.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }
    #endregion

    #region Engine runtime (stand-in only)
    /// <summary>The stand-in's frame loop, object registry and helpers for the Player and tests.</summary>
    public static class Engine
    {
        internal static readonly List<Behaviour> s_behaviours = new List<Behaviour>();
        internal static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly List<(Object obj, float at)> s_destroyQueue = new List<(Object, float)>();
        internal static readonly List<AsyncOperation> s_operations = new List<AsyncOperation>();
        static List<Component> s_building;           // components created while a scene is being built
        internal static bool s_assetMode;

        /// <summary>Raised at the start of each Step (Input System actions).</summary>
        public static event Action BeforeFrame;
        /// <summary>Raised at the end of each Step (per-frame device flags).</summary>
        public static event Action EndOfFrame;

        public static bool QuitRequested { get; internal set; }
        /// <summary>Errors and exceptions logged since the last Reset.</summary>
        public static int ErrorCount { get; internal set; }

        #region Scenes
        internal static readonly List<SceneData> s_scenes = new List<SceneData>();
        internal static SceneData s_activeScene;
        static SceneData s_buildingScene;
        static SceneData s_dontDestroy;
        internal static SceneData DontDestroyScene => s_dontDestroy ??= new SceneData("DontDestroyOnLoad") { loaded = true };

        internal static SceneData TargetScene()
        {
            if (s_buildingScene != null) return s_buildingScene;
            if (s_activeScene == null || !s_activeScene.loaded)
            {
                s_activeScene = s_scenes.FirstOrDefault(s => s.loaded);
                if (s_activeScene == null) { s_activeScene = new SceneData("Untitled") { loaded = true }; s_scenes.Add(s_activeScene); }
            }
            return s_activeScene;
        }

        /// <summary>Builds a scene now: objects made by the action go into it; their messages run after it returns.</summary>
        public static Scene BuildScene(string name, Action build)
        {
            var scene = new SceneData(name) { loaded = true };
            s_scenes.Add(scene);
            if (s_activeScene != null && s_activeScene.name == "Untitled" && s_activeScene.roots.Count == 0)
            {
                s_scenes.Remove(s_activeScene);
                s_activeScene = null;
            }
            if (s_activeScene == null || !s_activeScene.loaded) s_activeScene = scene;
            SceneData previousScene = s_buildingScene;
            List<Component> previous = s_building;
            var built = new List<Component>();
            s_buildingScene = scene;
            s_building = built;
            try
            {
                build?.Invoke();
                // OnValidate as the editor does; objects it makes belong to the scene too.
                for (int i = 0; i < built.Count; i++) if (!built[i].m_destroyed) Call(built[i], "OnValidate");
            }
            finally { s_buildingScene = previousScene; s_building = previous; }
            foreach (Component c in built.ToArray()) if (!c.m_destroyed && c.m_go.activeInHierarchy) Wake(c);
            return new Scene(scene);
        }
        #endregion

        #region Objects
        internal static Component NewComponent(Type type)
        {
            if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type)) throw new ArgumentException($"Cannot add component {type}");
            var c = (Component)Activator.CreateInstance(type, true);
            if (c is Behaviour b) s_behaviours.Add(b);
            return c;
        }

        /// <summary>A freshly added component: messages now, or after the scene build.</summary>
        internal static void Added(Component c)
        {
            if (s_building != null) s_building.Add(c);
            else if (c.m_go.activeInHierarchy) Wake(c);
        }

        internal static void Wake(Component c)
        {
            if (c.m_destroyed || s_building != null && s_building.Contains(c)) return;
            if (!c.m_awoken) { c.m_awoken = true; Call(c, "Awake"); }
            if (c is Behaviour b && b.m_enabled && !b.m_enabledCalled && !b.m_destroyed && b.m_go.activeInHierarchy)
            {
                b.m_enabledCalled = true;
                Call(b, "OnEnable");
            }
        }

        static void Sleep(Component c)
        {
            if (c is Behaviour b && b.m_enabledCalled) { b.m_enabledCalled = false; Call(b, "OnDisable"); }
            if (c is MonoBehaviour mb) mb.StopAllCoroutines();
        }

        internal static void WakeTree(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.m_components.ToArray()) if (go.activeInHierarchy) Wake(c);
            foreach (Transform child in go.transform.m_children.ToArray()) WakeTree(child.gameObject);
        }

        internal static void SleepTree(GameObject go)
        {
            foreach (Component c in go.m_components.ToArray()) Sleep(c);
            foreach (Transform child in go.transform.m_children.ToArray())
                if (child.gameObject.m_activeSelf) SleepTree(child.gameObject);   // inactive ones are asleep already
        }

        internal static void QueueDestroy(Object obj, float at) => s_destroyQueue.Add((obj, at));

        internal static void DestroyNow(Object obj)
        {
            if (!Object.Alive(obj)) return;
            s_version++;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) SleepTree(go);
                DestroyTree(go);
                go.transform.m_parent?.m_children.Remove(go.transform);
                go.MoveToScene(null);
            }
            else if (obj is Transform t) DestroyNow(t.gameObject);
            else if (obj is Component c)
            {
                if (c.m_go.activeInHierarchy) Sleep(c);
                if (c.m_awoken) Call(c, "OnDestroy");
                c.m_destroyed = true;
                c.m_go.m_components.Remove(c);
            }
            else obj.m_destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform.m_children.ToArray()) DestroyTree(child.gameObject);
            foreach (Component c in go.m_components.ToArray())
            {
                if (c is MonoBehaviour mb) mb.StopAllCoroutines();
                if (c.m_awoken && c is Behaviour) Call(c, "OnDestroy");
                c.m_destroyed = true;
            }
            go.m_destroyed = true;
        }

        /// <summary>Active objects of the loaded scenes, depth first.</summary>
        internal static IReadOnlyList<GameObject> ActiveObjects()
        {
            if (s_cacheVersion == s_version && s_cache != null) return s_cache;
            var list = new List<GameObject>();
            void Walk(GameObject g)
            {
                if (!g.activeInHierarchy) return;
                list.Add(g);
                foreach (Transform child in g.transform.m_children) Walk(child.gameObject);
            }
            foreach (GameObject root in ActiveRoots()) Walk(root);
            s_cacheVersion = s_version;
            return s_cache = list;
        }
        /// <summary>Bumped on every change of the object tree (creation, parenting, activation, components, destruction).</summary>
        internal static int s_version;
        static int s_cacheVersion = -1;
        static List<GameObject> s_cache;
        internal static IEnumerable<GameObject> ActiveRoots()
        {
            var scenes = s_scenes.Where(s => s.loaded).ToList();
            if (s_dontDestroy != null) scenes.Add(s_dontDestroy);
            return scenes.SelectMany(s => s.roots.ToArray()).Where(g => g.activeInHierarchy);
        }

        /// <summary>The active GameObject with that name in the loaded scenes (depth first), or null.</summary>
        public static GameObject FindActive(string name) => ActiveObjects().FirstOrDefault(g => g.name == name);

        /// <summary>Every component of type T (class or interface) on active objects of the loaded scenes.</summary>
        public static IEnumerable<T> AllActiveComponents<T>()
        {
            var list = new List<T>();
            foreach (GameObject g in ActiveObjects())
                foreach (Component c in g.m_components)
                    if (c is T t && !c.m_destroyed) list.Add(t);
            return list;
        }

        /// <summary>An asset-like GameObject: in no scene, never gets messages; Instantiate gives live clones.</summary>
        public static GameObject NewPrefab(string name)
        {
            s_assetMode = true;
            try { return new GameObject(name); }
            finally { s_assetMode = false; }
        }

        public static T NewAsset<T>() where T : ScriptableObject => ScriptableObject.CreateInstance<T>();
        #endregion

        #region Messages
        internal static class Messages
        {
            static readonly Dictionary<(Type, string), MethodInfo> s_cache = new Dictionary<(Type, string), MethodInfo>();
            internal static MethodInfo Find(Type type, string name)
            {
                if (s_cache.TryGetValue((type, name), out MethodInfo found)) return found;
                for (Type t = type; t != null && t != typeof(object) && found == null; t = t.BaseType)
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition);
                return s_cache[(type, name)] = found;
            }
        }

        /// <summary>Calls a message method if the object has one (exceptions are logged, as Unity does). True if there was one.</summary>
        internal static bool Call(object target, string message, object arg = null)
        {
            MethodInfo m = Messages.Find(target.GetType(), message);
            if (m == null) return false;
            try
            {
                object result = m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (result is IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); }
            return true;
        }

        /// <summary>Sends a message to the MonoBehaviours of an active GameObject (disabled ones too when asked, as physics does).</summary>
        internal static void Send(GameObject go, string message, object arg = null, bool includeDisabled = false)
        {
            if (!Object.Alive(go) || !go.activeInHierarchy) return;
            foreach (Component c in go.m_components.ToArray())
                if (c is MonoBehaviour mb && !mb.m_destroyed && (includeDisabled || mb.enabled)) Call(mb, message, arg);
        }
        #endregion

        #region Frame loop
        /// <summary>One frame (1/60 s, or 1/captureFramerate).</summary>
        public static void Step()
        {
            float step = Time.FrameStep;
            Time.frameCount++;
            Time.unscaledDeltaTime = step;
            Time.realtimeSinceStartup += step;
            Time.unscaledTime += step;
            Time.deltaTime = step * Time.timeScale;
            Time.time += Time.deltaTime;

            Debug.Guard(() => BeforeFrame?.Invoke());
            RunStarts();

            Time.s_fixedAccumulator += Time.deltaTime;
            while (Time.fixedDeltaTime > 0f && Time.s_fixedAccumulator >= Time.fixedDeltaTime - 1e-5f)
            {
                Time.s_fixedAccumulator -= Time.fixedDeltaTime;
                Time.fixedTime += Time.fixedDeltaTime;
                Time.s_inFixed = true;
                try
                {
                    ForEach("FixedUpdate");
                    Physics.Simulate(Time.fixedDeltaTime);
                }
                finally { Time.s_inFixed = false; }
                RunCoroutines(false, true);
            }

            Physics.MouseEvents();
            RunStarts();
            ForEach("Update");
            RunCoroutines(false, false);
            Animator.StepAll(Time.deltaTime);
            AI.NavMeshAgent.StepAll(Time.deltaTime);
            ForEach("LateUpdate");
            RunCoroutines(true, false);

            foreach (var entry in s_destroyQueue.ToArray())
                if (entry.at <= Time.time + 1e-6f)
                {
                    s_destroyQueue.Remove(entry);
                    DestroyNow(entry.obj);
                }
            foreach (AsyncOperation op in s_operations.ToArray())
                if (op.m_readyFrame <= Time.frameCount && op.allowSceneActivation)
                {
                    s_operations.Remove(op);
                    op.Finish();
                }

            EndOfFrame?.Invoke();
            s_behaviours.RemoveAll(b => b.m_destroyed);
            s_coroutines.RemoveAll(c => c.m_done);
        }

        /// <summary>Steps frames for that much time (unscaled), stopping early when the game quits.</summary>
        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Ceiling(seconds / Time.FrameStep - 1e-4));
            for (int i = 0; i < frames && !QuitRequested; i++) Step();
        }

        static void RunStarts()
        {
            foreach (Behaviour b in s_behaviours.ToArray())
                if (!b.m_started && b.m_awoken && !b.m_destroyed && b.isActiveAndEnabled)
                {
                    b.m_started = true;
                    Call(b, "Start");
                }
        }

        static void ForEach(string message)
        {
            foreach (Behaviour b in s_behaviours.ToArray())
                if (b.m_started && !b.m_destroyed && b is MonoBehaviour && b.isActiveAndEnabled) Call(b, message);
        }

        static void RunCoroutines(bool endOfFrame, bool fixedStep)
        {
            foreach (Coroutine co in s_coroutines.ToArray())
            {
                if (co.m_done) continue;
                if (!Object.Alive(co.m_owner) || !co.m_owner.gameObject.activeInHierarchy) { co.Stop(); continue; }
                if (co.Ready(endOfFrame, fixedStep)) co.Advance();
            }
        }
        #endregion

        /// <summary>Destroys every object, clears scenes (keeps registered builders), time and input.</summary>
        public static void Reset()
        {
            foreach (SceneData scene in s_scenes.ToList().Append(s_dontDestroy).Where(s => s != null))
                foreach (GameObject root in scene.roots.ToArray()) DestroyNow(root);
            s_behaviours.Clear();
            s_coroutines.Clear();
            s_destroyQueue.Clear();
            s_operations.Clear();
            s_scenes.Clear();
            s_activeScene = null;
            s_buildingScene = null;
            s_building = null;
            s_dontDestroy = null;
            s_version++;
            Time.time = Time.unscaledTime = Time.fixedTime = Time.realtimeSinceStartup = 0f;
            Time.deltaTime = Time.unscaledDeltaTime = 0f;
            Time.s_fixedAccumulator = 0f;
            Time.frameCount = 0;
            Time.timeScale = 1f;
            Time.captureFramerate = 0;
            Time.fixedDeltaTime = 1f / 60f;
            QuitRequested = false;
            ErrorCount = 0;
            Physics.ResetState();
            Device.Clear();
            Random.InitState(0);
        }

        #region Reflection helpers
        static FieldInfo Field(Type type, string field)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    ?? t.GetField($"<{field}>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (f != null) return f;
            }
            throw new MissingFieldException(type.FullName, field);
        }

        /// <summary>Sets a field (private or in a base class) as the inspector would.</summary>
        public static void Set(object target, string field, object value)
        {
            FieldInfo f = Field(target.GetType(), field);
            Type ft = f.FieldType;
            if (value != null && !ft.IsInstanceOfType(value))
            {
                if (value is IEnumerable items && !(value is string) && (ft.IsArray || ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)))
                {
                    Type et = ft.IsArray ? ft.GetElementType() : ft.GetGenericArguments()[0];
                    var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(et));
                    foreach (object item in items) list.Add(item);
                    if (ft.IsArray) { Array a = Array.CreateInstance(et, list.Count); list.CopyTo(a, 0); value = a; }
                    else value = list;
                }
                else if (ft.IsEnum) value = Enum.ToObject(ft, value);
                else if (ft == typeof(LayerMask) && value is int mask) value = (LayerMask)mask;
                else value = Convert.ChangeType(value, ft, CultureInfo.InvariantCulture);
            }
            f.SetValue(target, value);
        }

        public static T Get<T>(object target, string field) => (T)Field(target.GetType(), field).GetValue(target);
        #endregion

        /// <summary>Writes the loaded scenes' active objects: path, world position and any text.</summary>
        public static void Dump(TextWriter w)
        {
            var scenes = s_scenes.Where(s => s.loaded).ToList();
            if (s_dontDestroy != null && s_dontDestroy.roots.Count > 0) scenes.Add(s_dontDestroy);
            foreach (SceneData scene in scenes)
            {
                w.WriteLine($"[scene {scene.name}]");
                foreach (GameObject root in scene.roots.ToArray()) DumpTree(w, root, root.name);
            }
        }
        static void DumpTree(TextWriter w, GameObject g, string path)
        {
            if (!g.activeInHierarchy) return;
            Vector3 p = g.transform.position;
            string text = string.Join(" | ", g.m_components.OfType<IDumpable>()
                .Where(c => c is not Behaviour b || b.enabled).Select(c => c.DumpText()).Where(s => !string.IsNullOrEmpty(s)));
            w.WriteLine(string.Format(CultureInfo.InvariantCulture, "  {0} ({1:0.##}, {2:0.##}, {3:0.##}){4}", path, p.x, p.y, p.z, text.Length > 0 ? " " + text : ""));
            foreach (Transform child in g.transform.m_children.ToArray()) DumpTree(w, child.gameObject, path + "/" + child.name);
        }
    }

    /// <summary>Instantiate: deep clone of an object tree, serialized fields copied, references inside the tree remapped.</summary>
    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (!Object.Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null) return original.CloneAsset();

            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component from, Component to)>();
            SceneData target = parent != null ? parent.gameObject.SceneData : Engine.TargetScene();
            bool asset = parent != null && parent.gameObject.IsAsset;
            GameObject clone = CloneTree(source, map, pairs);
            clone.name = source.name + "(Clone)";
            Transform t = clone.transform;
            t.m_localPosition = source.transform.m_localPosition; t.m_localRotation = source.transform.m_localRotation; t.m_localScale = source.transform.m_localScale;
            if (parent != null) t.AttachTo(parent, worldPositionStays);
            if (parent == null && !asset) clone.MoveToScene(target);
            if (position.HasValue) t.position = position.Value;
            if (rotation.HasValue) t.rotation = rotation.Value;
            foreach (var (from, to) in pairs)
            {
                CopyFields(from, to, map);
                to.OnCloned(from);
            }
            foreach (var (from, to) in pairs) Engine.Added(to);
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            Engine.s_assetMode = true;
            GameObject go;
            try { go = new GameObject(source.name, source.transform.GetType()); }
            finally { Engine.s_assetMode = false; }
            go.m_isAssetRoot = false;
            go.layer = source.layer; go.tag = source.tag; go.m_activeSelf = source.m_activeSelf;
            map[source] = go;
            map[source.transform] = go.transform;
            pairs.Add((source.transform, go.transform));
            foreach (Component c in source.m_components)
            {
                if (c is Transform || c.m_destroyed) continue;
                Component copy = Engine.NewComponent(c.GetType());
                copy.m_go = go;
                if (c is Behaviour b) ((Behaviour)copy).m_enabled = b.m_enabled;
                go.m_components.Add(copy);
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (Transform child in source.transform.m_children)
            {
                GameObject cc = CloneTree(child.gameObject, map, pairs);
                cc.transform.m_parent = go.transform;
                go.transform.m_children.Add(cc.transform);
                cc.transform.m_localPosition = child.m_localPosition; cc.transform.m_localRotation = child.m_localRotation; cc.transform.m_localScale = child.m_localScale;
            }
            return go;
        }

        static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();
        static readonly Assembly s_engine = typeof(Object).Assembly;

        /// <summary>Fields Unity would serialize (engine stand-in types: all their own fields).</summary>
        static FieldInfo[] Fields(Type type)
        {
            if (s_fields.TryGetValue(type, out FieldInfo[] result)) return result;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute))) continue;
                    bool engine = t.Assembly == s_engine && t != typeof(Transform);
                    if (engine || (f.IsPublic || f.IsDefined(typeof(SerializeField))) && Serializable(f.FieldType)) list.Add(f);
                }
            return s_fields[type] = list.ToArray();
        }

        static bool Serializable(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.IsGenericType) return typeof(Events.UnityEventBase).IsAssignableFrom(t);
            return Marked(t) || t.Assembly == s_engine;
        }
        static bool Marked(Type t) => t.IsDefined(typeof(SerializableAttribute), false);

        internal static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in Fields(from.GetType())) f.SetValue(to, CloneValue(f.GetValue(from), map));
        }

        static object CloneValue(object value, Dictionary<object, object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map != null && map.TryGetValue(o, out object mapped) ? mapped : o;
                case string _: return value;
                case Events.UnityEventBase e: return e.Copy();
                case Array a:
                {
                    Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) copy.SetValue(CloneValue(a.GetValue(i), map), i);
                    return copy;
                }
                case IList list when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
                {
                    var copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) copy.Add(CloneValue(item, map));
                    return copy;
                }
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || type.Assembly == s_engine && type.IsValueType) return value;
            if (Marked(type) && !typeof(Delegate).IsAssignableFrom(type) && type.Assembly != typeof(object).Assembly)
            {
                object copy = type.IsValueType ? value : Activator.CreateInstance(type, true);
                copy = RuntimeHelpersCopy(value, copy, map);
                return copy;
            }
            return value;
        }

        static object RuntimeHelpersCopy(object from, object to, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in from.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (!f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField)))) f.SetValue(to, CloneValue(f.GetValue(from), map));
            return to;
        }
    }
    #endregion

    #region Transform
    public class Transform : Component, IEnumerable
    {
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();
        internal Vector3 m_localPosition = Vector3.zero;
        internal Quaternion m_localRotation = Quaternion.identity;
        internal Vector3 m_localScale = Vector3.one;

        public bool hasChanged { get; set; } = true;

        public Vector3 localPosition { get => m_localPosition; set { m_localPosition = value; hasChanged = true; } }
        public Quaternion localRotation { get => m_localRotation; set { m_localRotation = value.normalized; hasChanged = true; } }
        public Vector3 localScale { get => m_localScale; set { m_localScale = value; hasChanged = true; } }

        public Vector3 position
        {
            get => m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition);
            set => localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation;
            set => localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale);

        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
        public Vector3 right { get => rotation * Vector3.right; set => rotation = Quaternion.FromToRotation(Vector3.right, value); }
        public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.FromToRotation(Vector3.up, value); }

        #region Points and directions
        public Vector3 TransformPoint(Vector3 p)
        {
            for (Transform t = this; t != null; t = t.m_parent) p = t.m_localPosition + t.m_localRotation * Vector3.Scale(t.m_localScale, p);
            return p;
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (m_parent != null) p = m_parent.InverseTransformPoint(p);
            return Divide(Quaternion.Inverse(m_localRotation) * (p - m_localPosition), m_localScale);
        }
        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;
        public Vector3 InverseTransformVector(Vector3 v)
        {
            if (m_parent != null) v = m_parent.InverseTransformVector(v);
            return Divide(Quaternion.Inverse(m_localRotation) * v, m_localScale);
        }
        static Vector3 Divide(Vector3 v, Vector3 s) => new Vector3(s.x != 0 ? v.x / s.x : 0f, s.y != 0 ? v.y / s.y : 0f, s.z != 0 ? v.z / s.z : 0f);
        #endregion

        #region Moves

        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
        {
            Quaternion q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) localRotation = m_localRotation * q;
            else rotation = q * rotation;
        }
        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo = Space.Self) => Rotate(new Vector3(xAngle, yAngle, zAngle), relativeTo);
        public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self)
        {
            if (relativeTo == Space.Self) localRotation = m_localRotation * Quaternion.AngleAxis(angle, axis);
            else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
        }
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }
        #endregion

        #region Hierarchy
        public Transform parent { get => m_parent; set => SetParent(value, true); }
        public Transform root { get { Transform t = this; while (t.m_parent != null) t = t.m_parent; return t; } }
        public int childCount => m_children.Count;
        public IEnumerator GetEnumerator() => m_children.ToList().GetEnumerator();
        public bool IsChildOf(Transform parent) { for (Transform t = this; t != null; t = t.m_parent) if (t == parent) return true; return false; }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.m_children.FirstOrDefault(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public void SetParent(Transform parent) => SetParent(parent, true);
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (newParent == m_parent) return;
            if (newParent != null && newParent.IsChildOf(this)) { Debug.LogError("Cannot parent a transform under its own child"); return; }
            bool wasActive = gameObject.activeInHierarchy;
            SceneData scene = gameObject.SceneData;
            bool asset = gameObject.IsAsset;
            AttachTo(newParent, worldPositionStays);
            if (newParent == null && asset) gameObject.m_isAssetRoot = true;
            else if (newParent == null) gameObject.MoveToScene(scene ?? Engine.TargetScene());
            bool isActive = gameObject.activeInHierarchy;
            if (wasActive && !isActive) Engine.SleepTree(gameObject);
            else if (!wasActive && isActive) Engine.WakeTree(gameObject);
        }

        internal void AttachTo(Transform newParent, bool worldPositionStays)
        {
            Engine.s_version++;
            Vector3 p = position; Quaternion r = rotation; Vector3 s = lossyScale;
            m_parent?.m_children.Remove(this);
            if (m_parent == null) gameObject.MoveToScene(null);
            m_parent = newParent;
            newParent?.m_children.Add(this);
            if (newParent != null) gameObject.m_isAssetRoot = false;
            if (!worldPositionStays) return;
            position = p; rotation = r;
            m_localScale = m_parent == null ? s : Divide(s, m_parent.lossyScale);
        }

        /// <summary>A Transform subclass (RectTransform) replacing the plain one.</summary>
        internal void TakeOver(Transform old)
        {
            m_parent = old.m_parent; m_localPosition = old.m_localPosition; m_localRotation = old.m_localRotation; m_localScale = old.m_localScale;
            m_children.AddRange(old.m_children);
            foreach (Transform c in m_children) c.m_parent = this;
            if (m_parent != null) m_parent.m_children[m_parent.m_children.IndexOf(old)] = this;
            old.m_destroyed = true;
        }
        #endregion
    }
    #endregion
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class FormerlySerializedAsAttribute : Attribute { public FormerlySerializedAsAttribute(string oldName) { } }
}

namespace UnityEngine.Assertions
{
    public class AssertionException : Exception { public AssertionException(string message) : base(message) { } }
    public static class Assert
    {
        static void Fail(string message) => Debug.LogException(new AssertionException("Assertion failure. " + message));
        public static void IsTrue(bool condition, string message = null) { if (!condition) Fail(message ?? "Value was False"); }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        internal readonly List<Delegate> m_listeners = new List<Delegate>();
        internal UnityEventBase Copy()
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            // The copy keeps listeners that were added with AddListener, so a clone made by
            // Instantiate keeps them too. In Unity only persistent listeners are serialized, and
            // runtime listeners are not carried over to clones.
            copy.m_listeners.AddRange(m_listeners);
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => m_listeners.Add(call);
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in m_listeners.ToArray()) a(arg0); }
    }
}

namespace UnityEngine.Networking
{
    /// <summary>Reads file:// URLs and local paths for real; anything else fails with a connection error.</summary>
    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }
        public string url { get; set; }
        public Result result { get; private set; } = Result.InProgress;
        public string error { get; private set; }
        public bool isDone { get; private set; }
        public long responseCode { get; private set; }
        public DownloadHandler downloadHandler { get; set; } = new DownloadHandler();

        public static UnityWebRequest Get(string uri) => new UnityWebRequest { url = uri };

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            try
            {
                string path = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? new Uri(url).LocalPath : url;
                if (path.Contains("://")) throw new IOException("Cannot connect to destination host");
                downloadHandler.data = File.ReadAllBytes(path);
                result = Result.Success;
                responseCode = 200;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is UriFormatException)
            {
                result = Result.ConnectionError;
                error = ex.Message;
            }
            isDone = true;
            var op = new UnityWebRequestAsyncOperation { webRequest = this, m_readyFrame = Time.frameCount };
            Engine.s_operations.Add(op);
            return op;
        }

        /// <summary>
        /// Dispose does nothing in this stub, while Unity releases the request's native resources.
        /// </summary>
        public void Dispose() { }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation { public UnityWebRequest webRequest { get; internal set; } }

    public class DownloadHandler
    {
        public byte[] data { get; internal set; }
        public string text => data == null ? null : System.Text.Encoding.UTF8.GetString(data);
    }
}
