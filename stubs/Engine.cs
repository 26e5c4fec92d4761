// Stand-in for the Unity engine core (UnityEngine): objects, components, the frame loop, coroutines and simulated time.
// Headless and plain: no renderer; only what the game's code calls, real enough that its jobs run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        internal bool pendingDestroy;
        public virtual string name { get; set; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return ReferenceEquals(this, o); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name; }

        public static Object Instantiate(Object original) { return Cloner.Instantiate(original); }
        public static void Destroy(Object obj) { Runtime.Destroy(obj, false); }
        public static void DestroyImmediate(Object obj) { Runtime.Destroy(obj, true); }
        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.dontDestroy = true;
        }
    }

    public class Component : Object
    {
        internal GameObject owner;
        internal bool awoken;
        public GameObject gameObject { get { return owner; } }
        public override string name { get { return owner.name; } set { owner.name = value; } }
        public Transform transform { get { return owner.transform; } }
        public string tag { get { return owner.tag; } }
        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(); }
        internal virtual void EngineUpdate() { }
        internal virtual void EngineEnable() { }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        public bool enabled
        {
            get { return _enabled; }
            set
            {
                // Turning a behaviour off sends no OnDisable in this stub, unlike Unity; only
                // enabling reaches the runtime.
                if (_enabled == value) return;
                _enabled = value;
                if (value && owner != null && owner.activeInHierarchy && !owner.isAsset) Runtime.Enable(this);
            }
        }
        internal bool isActiveAndEnabled { get { return _enabled && owner != null && owner.activeInHierarchy && !destroyed; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        public Coroutine StartCoroutine(IEnumerator routine) { return Runtime.StartCoroutine(this, routine); }
        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = Runtime.FindMethod(GetType(), methodName, 0);
            return StartCoroutine((IEnumerator)m.Invoke(this, null));
        }
        public void Invoke(string methodName, float time) { Runtime.AddInvoke(this, methodName, time); }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool isAsset;
        internal bool dontDestroy;
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; private set; }
        public GameObject gameObject { get { return this; } }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            // Every object here gets a RectTransform, while Unity gives a plain Transform to a
            // GameObject made in code.
            transform = new RectTransform();
            transform.owner = this;
            components.Add(transform);
            if (!asset) Runtime.objects.Add(this);
        }

        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy
        {
            get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool before = activeInHierarchy;
            active = value;
            if (isAsset) return;
            if (!before && activeInHierarchy) Runtime.Activate(this);
            if (before && !activeInHierarchy) Runtime.Deactivate(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.owner = this;
            components.Add(c);
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
            if (!isAsset && activeInHierarchy) Runtime.Wake(c);
            return c;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components) if (!c.destroyed && c is T t) return t;
            return default(T);
        }

        public T GetComponentInChildren<T>()
        {
            foreach (GameObject go in Hierarchy())
                if (go.activeInHierarchy || go.isAsset || go == this)
                {
                    T t = go.GetComponent<T>();
                    if (t != null) return t;
                }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            // Inactive children and their components are included here. Unity's
            // GetComponentsInChildren leaves them out unless asked to include inactive ones.
            return Hierarchy().SelectMany(go => go.components.Where(c => !c.destroyed).OfType<T>()).ToArray();
        }

        internal IEnumerable<GameObject> Hierarchy()
        {
            yield return this;
            foreach (Transform child in transform.children.ToList())
                foreach (GameObject go in child.gameObject.Hierarchy()) yield return go;
        }

        public static GameObject Find(string name)
        {
            // Only the bare name is matched here, while Unity also accepts a path through parents
            // separated by slashes.
            return Runtime.objects.FirstOrDefault(go => !go.destroyed && go.activeInHierarchy && go.name == name);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return FindGameObjectsWithTag(tag).FirstOrDefault();
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Runtime.objects.Where(go => !go.destroyed && go.activeInHierarchy && go.tag == tag).ToArray();
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform _parent;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition = Vector3.zero;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get { return _parent; } set { SetParent(value); } }
        public Transform root { get { return _parent == null ? this : _parent.root; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        /// <summary>
        /// Only direct children are searched, by exact name. Unity's Transform.Find also accepts a
        /// path with slashes to reach deeper children.
        /// </summary>
        public Transform Find(string n) { return children.FirstOrDefault(c => c.name == n && !c.destroyed); }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        public Quaternion rotation
        {
            get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
            set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        public Vector3 lossyScale
        {
            get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); }
        }

        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); }
            set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale;
            Vector3 q = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(s.x == 0 ? 0 : q.x / s.x, s.y == 0 ? 0 : q.y / s.y, s.z == 0 ? 0 : q.z / s.z);
        }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            bool wasActive = gameObject.activeInHierarchy;
            if (_parent != null) _parent.children.Remove(this);
            _parent = p;
            if (p != null) p.children.Add(this);
            if (worldPositionStays) { position = pos; rotation = rot; }
            bool isActive = gameObject.activeInHierarchy;
            if (gameObject.isAsset) return;
            if (!wasActive && isActive) Runtime.Activate(gameObject);
            if (wasActive && !isActive) Runtime.Deactivate(gameObject);
        }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 dir = worldPosition - position;
            if (dir.sqrMagnitude > 0) rotation = Quaternion.LookRotation(dir);
        }
    }

    public sealed class RectTransform : Transform
    {
        /// <summary>
        /// These are plain fields: anchoredPosition is not tied to localPosition, and no anchor or
        /// offset moves anything. In Unity they lay out the rect.
        /// </summary>
        public Vector2 anchorMin, anchorMax, offsetMin, offsetMax, anchoredPosition;
        public Vector3 anchoredPosition3D { get { return localPosition; } set { localPosition = value; } }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitFor;
        internal float resumeAt;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public static class Time
    {
        public const float step = 1f / 30f;
        /// <summary>
        /// Every frame lasts exactly step seconds, so time advances by 1/30 per Step whatever the
        /// wall clock does. Unity's deltaTime varies with the real frame time.
        /// </summary>
        public static float deltaTime { get { return step; } }
        public static float unscaledDeltaTime { get { return step; } }
        public static float time { get { return Runtime.frame * step; } }
        /// <summary>
        /// Counts simulated frames like time, not real seconds since startup as in Unity.
        /// </summary>
        public static float realtimeSinceStartup { get { return Runtime.frame * step; } }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
        public static void LogException(Exception e) { Runtime.errors.Add(e); Console.Error.WriteLine("Exception: " + e); }
    }

    /// <summary>The engine's frame loop; the host calls RunFrames (or Device.Run) to drive it.</summary>
    public static class Runtime
    {
        internal static List<GameObject> objects = new List<GameObject>();
        static List<Coroutine> coroutines = new List<Coroutine>();
        static List<KeyValuePair<float, Action>> invokes = new List<KeyValuePair<float, Action>>();
        static List<Object> toDestroy = new List<Object>();
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static int frame;
        internal static bool inFrame;
        public static bool quitRequested;
        public static List<Exception> errors = new List<Exception>();
        /// <summary>Called once a frame after the scripts, for engine parts such as LeanTween.</summary>
        public static event Action frameEnd;

        internal static MethodInfo FindMethod(Type t, string name, int args)
        {
            if (methods.TryGetValue((t, name), out MethodInfo found)) return found;
            for (Type b = t; b != null && b != typeof(MonoBehaviour); b = b.BaseType)
            {
                found = b.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args);
                if (found != null) break;
            }
            methods[(t, name)] = found;
            return found;
        }

        internal static object Send(Component c, string message, params object[] args)
        {
            MethodInfo m = FindMethod(c.GetType(), message, args.Length);
            if (m == null) return null;
            try { return m.Invoke(c, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }

        internal static void Wake(Component c)
        {
            if (c.awoken || c.destroyed) return;
            c.awoken = true;
            c.EngineEnable();
            if (c is MonoBehaviour)
            {
                Send(c, "Awake");
                if (((Behaviour)c).isActiveAndEnabled) Send(c, "OnEnable");
            }
        }

        internal static void Enable(Behaviour b)
        {
            if (!b.awoken) Wake(b);
            else if (b is MonoBehaviour) Send(b, "OnEnable");
        }

        internal static void Activate(GameObject go)
        {
            foreach (GameObject g in go.Hierarchy().ToList())
            {
                if (!g.activeInHierarchy) continue;
                foreach (Component c in g.components.ToList())
                {
                    if (!c.awoken) Wake(c);
                    else if (c is MonoBehaviour mb && mb.enabled) Send(c, "OnEnable");
                    else c.EngineEnable();
                }
            }
        }

        internal static void Deactivate(GameObject go)
        {
            // Deactivation only stops coroutines and sends no OnDisable. Unity calls OnDisable on
            // each enabled script that goes inactive.
            foreach (GameObject g in go.Hierarchy())
                foreach (Component c in g.components)
                    if (c is MonoBehaviour mb) StopCoroutines(mb);
        }

        internal static void Destroy(Object obj, bool now)
        {
            if ((object)obj == null || obj.destroyed) return;
            if (!now) { if (!obj.pendingDestroy) { obj.pendingDestroy = true; toDestroy.Add(obj); } return; }
            if (obj is GameObject go)
            {
                foreach (GameObject g in go.Hierarchy().ToList())
                    foreach (Component c in g.components.ToList()) DestroyComponent(c);
                foreach (GameObject g in go.Hierarchy().ToList()) { g.destroyed = true; objects.Remove(g); }
                if (go.transform._parent != null) go.transform._parent.children.Remove(go.transform);
            }
            else if (obj is Component c) DestroyComponent(c);
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb)
            {
                StopCoroutines(mb);
                // OnDestroy is not preceded by OnDisable here, as it is in Unity for an enabled
                // script.
                if (c.awoken) Send(c, "OnDestroy");
            }
            c.destroyed = true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            Advance(co);
            if (!co.done) coroutines.Add(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (Coroutine co in coroutines) if (co.owner == (object)mb) co.done = true;
        }

        static bool Waiting(Coroutine co, bool endOfFrame)
        {
            object w = co.waitFor;
            if (w is WaitForEndOfFrame) return !endOfFrame;
            if (endOfFrame) return true;
            if (w is WaitForSeconds) return Time.time < co.resumeAt;
            if (w is Coroutine other) return !other.done;
            if (w is WWW www) www.WaitDone();
            return false;
        }

        static void Advance(Coroutine co)
        {
            co.waitFor = null;
            while (co.stack.Count > 0)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); co.done = true; return; }
                if (!more) { co.stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.waitFor = y;
                if (y is WaitForSeconds ws) co.resumeAt = Time.time + ws.seconds;
                return;
            }
            co.done = true;
        }

        static void StepCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
                if (!Waiting(co, endOfFrame)) Advance(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void AddInvoke(MonoBehaviour mb, string method, float time)
        {
            invokes.Add(new KeyValuePair<float, Action>(Time.time + time, () => { if (!mb.destroyed) Send(mb, method); }));
        }

        /// <summary>Runs one frame: Start, Update, coroutines, invokes, engine parts, end of frame, deferred destroys.</summary>
        public static void Step()
        {
            inFrame = true;
            Input.BeginFrame();
            List<Component> all = StartPending();
            foreach (Component c in all)
                if (c is MonoBehaviour mb && mb.started && mb.isActiveAndEnabled) Send(mb, "Update");
            StepCoroutines(false);
            foreach (var inv in invokes.Where(i => i.Key <= Time.time + 1e-4f).ToList()) { invokes.Remove(inv); inv.Value(); }
            foreach (Component c in all) if (!c.destroyed && c.owner.activeInHierarchy) c.EngineUpdate();
            Physics.UpdateTriggers();
            frameEnd?.Invoke();
            StepCoroutines(true);
            foreach (Object o in toDestroy.ToList()) Destroy(o, true);
            toDestroy.Clear();
            frame++;
            inFrame = false;
            SceneManagement.SceneManager.LoadPending();
        }

        /// <summary>Calls Start on the enabled scripts not started yet: each frame, and before the scene changes.</summary>
        internal static List<Component> StartPending()
        {
            List<Component> all;
            bool added;
            do // scripts added or instantiated inside a Start start in the same frame, as in Unity
            {
                added = false;
                all = objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).ToList();
                foreach (Component c in all)
                    if (c is MonoBehaviour mb && !mb.started && mb.awoken && mb.isActiveAndEnabled)
                    {
                        mb.started = added = true;
                        object r = Send(mb, "Start");
                        if (r is IEnumerator e) StartCoroutine(mb, e);
                    }
            } while (added);
            return all;
        }

        public static void RunFrames(int n) { for (int i = 0; i < n && !quitRequested; i++) Step(); }
        public static void RunSeconds(float s) { RunFrames((int)Math.Round(s / Time.step)); }
    }
}
