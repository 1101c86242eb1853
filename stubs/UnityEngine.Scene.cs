// Stand-in for Unity 4's UnityEngine (the engine): objects, the scene, messages, coroutines and the frame loop.
// Only what the game's scripts call, plus Engine: the few calls the host needs to build scenes and run frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        private string objectName;
        public virtual string name { get { return objectName; } set { objectName = value; } }

        private static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public static bool operator ==(Object a, Object b) { return IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return this == (o as Object); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name; }
        internal Object ShallowCopy() { return (Object)MemberwiseClone(); }

        /// <summary>
        /// Destruction waits until the end of Engine.Step, after LateUpdate and OnWillRenderObject.
        /// Unity destroys after the Update loop, before rendering.
        /// </summary>
        public static void Destroy(Object obj) { if (obj) Engine.toDestroy.Add(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            go.keptOnLoad = true;
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            // Only components are searched here: typeof(GameObject) gives an empty array, whereas
            // Unity returns the active GameObjects.
            return Engine.All<Component>().Where(type.IsInstanceOfType).ToArray();
        }

        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            bool wasBuilding = Engine.building;
            Engine.building = true;
            GameObject copy = Engine.Clone((GameObject)original, null, map);
            foreach (Component c in map.Values.OfType<Component>())
                for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        Object value = f.GetValue(c) as Object;
                        if (!ReferenceEquals(value, null) && map.ContainsKey(value))
                            f.SetValue(c, map[value]);
                    }
            copy.name = original.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            Engine.building = wasBuilding;
            Engine.WakeUp();
            return copy;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool inScene = true;
        internal bool keptOnLoad;
        public string tag = "Untagged";
        public Transform transform { get; private set; }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public GameObject() : this("New Game Object") { }

        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        /// <summary>
        /// Deactivating sends no OnDisable, and reactivating sends Awake and OnEnable only to
        /// behaviours never woken before. Unity sends OnDisable and OnEnable on every change.
        /// </summary>
        public void SetActive(bool value)
        {
            active = value;
            if (value)
                Engine.WakeUp();
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            Attach(c);
            return c;
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour)
            {
                Engine.behaviours.Add((MonoBehaviour)c);
                Engine.WakeUp();
            }
        }

        public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed); }
        public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
        public Component GetComponent(string type) { return components.FirstOrDefault(c => c.GetType().Name == type && !c.destroyed); }

        public Component GetComponentInChildren(Type type)
        {
            if (!activeInHierarchy)
                return null;
            Component found = GetComponent(type);
            foreach (Transform child in transform)
                found = found ?? child.gameObject.GetComponentInChildren(type);
            return found;
        }

        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

        /// <summary>
        /// The options argument is ignored: a message no behaviour handles is dropped silently,
        /// whereas Unity with RequireReceiver logs an error.
        /// </summary>
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList())
                Engine.Call(b, methodName, value);
        }

        public static GameObject Find(string name)
        {
            string[] path = name.Trim('/').Split('/');
            return Engine.objects.FirstOrDefault(o => o.activeInHierarchy && Engine.PathEndsWith(o.transform, path));
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.objects.Where(o => o.activeInHierarchy && o.tag == tag).ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public Renderer renderer { get { return gameObject.renderer; } }
        public AudioSource audio { get { return gameObject.audio; } }
        public Animation animation { get { return gameObject.animation; } }
        public Camera camera { get { return gameObject.camera; } }
        public Collider collider { get { return gameObject.collider; } }
        public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
        public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
        public Component GetComponent(string type) { return gameObject.GetComponent(type); }
        public Component GetComponentInChildren(Type type) { return gameObject.GetComponentInChildren(type); }
        public void SendMessage(string methodName, object value = null) { gameObject.SendMessage(methodName, value); }
        internal virtual void OnCloned() { }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field here: changing it sends no OnEnable or OnDisable, unlike Unity's enabled
        /// property.
        /// </summary>
        public bool enabled = true;
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int resumeFrame;
        internal float resumeTime;
        internal Coroutine waitFor;
        internal WWW www;
        internal bool done;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awake, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine { owner = this, routine = routine };
            Engine.Resume(co);
            if (!co.done)
                Engine.coroutines.Add(co);
            return co;
        }

        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            MethodInfo m = Engine.Method(GetType(), methodName);
            return StartCoroutine((IEnumerator)Engine.Invoke(this, m, value));
        }

        public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1f); }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, at = Time.time + time, rate = repeatRate });
        }

        public void CancelInvoke() { Engine.invokes.RemoveAll(i => i.owner == this); }
        public void CancelInvoke(string methodName) { Engine.invokes.RemoveAll(i => i.owner == this && i.method == methodName); }
    }

    public class Transform : Component, IEnumerable
    {
        private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Quaternion localRotation { get; set; }

        public Vector3 position
        {
            // The world position is the parents' positions added to the local one. Parent rotation
            // and scale are not applied, unlike Unity's Transform.
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        /// <summary>
        /// In this stub, rotation is just the local rotation. Unity combines it with the parents'
        /// rotations.
        /// </summary>
        public Quaternion rotation { get { return localRotation; } set { localRotation = value; } }
        public Vector3 eulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
        public Vector3 localEulerAngles { get { return eulerAngles; } set { eulerAngles = value; } }

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                Vector3 world = position;
                if (parentTransform != null)
                    parentTransform.children.Remove(this);
                parentTransform = value;
                if (value != null)
                    value.children.Add(this);
                position = world;
            }
        }

        public Transform Find(string name)
        {
            Transform found = this;
            foreach (string part in name.Split('/'))
                found = found == null ? null : found.children.FirstOrDefault(c => c.name == part && !c.destroyed);
            return found;
        }

        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
    }

    // The host's side of the engine: scene builders, the frame loop, and what it needs to see.
    public static class Engine
    {
        internal class Invocation { internal MonoBehaviour owner; internal string method; internal float at, rate; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Object> toDestroy = new List<Object>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        private static readonly HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static bool building;
        internal static string levelToLoad;
        public static bool quit;

        public static void RegisterScene(string name, Action builder) { scenes[name] = builder; }

        // A prefab: kept out of the scene, only for Object.Instantiate.
        public static GameObject Prefab(GameObject go)
        {
            foreach (Transform t in Descendants(go.transform))
            {
                t.gameObject.inScene = false;
                objects.Remove(t.gameObject);
            }
            return go;
        }

        // Loads a scene now: clears all but the objects kept on load, then runs its builder.
        public static void Load(string name)
        {
            foreach (GameObject go in objects.Where(o => o.transform.parent == null && !o.keptOnLoad).ToList())
                DestroyNow(go);
            contacts.Clear();
            Application.loadedLevelName = name;
            Time.levelLoadTime = Time.time;
            building = true;
            scenes[name]();
            building = false;
            WakeUp();
        }

        // Forgets everything: for a fresh start (tests).
        public static void Reset()
        {
            foreach (GameObject go in objects.ToList())
                go.keptOnLoad = false;
            foreach (GameObject go in objects.Where(o => o.transform.parent == null).ToList())
                DestroyNow(go);
            coroutines.Clear();
            invokes.Clear();
            toDestroy.Clear();
            contacts.Clear();
            levelToLoad = null;
            quit = false;
            Time.timeScale = 1f;
        }

        public static void Run(float seconds)
        {
            for (int i = Math.Max(1, (int)Math.Round(seconds / 0.02f)); i > 0 && !quit; i--)
                Step();
        }

        // One frame: Start, FixedUpdate, triggers, Update, coroutines, Invoke, LateUpdate, rendering, animation.
        public static void Step()
        {
            Time.frameCount++;
            // Every frame lasts exactly 0.02 s times timeScale, whatever real time passes; Unity
            // measures each frame.
            Time.deltaTime = 0.02f * Time.timeScale;
            Time.time += Time.deltaTime;
            foreach (MonoBehaviour b in behaviours.ToList())
                if (b.awake && !b.started && b.enabled && Live(b))
                {
                    b.started = true;
                    Call(b, "Start");
                }
            // FixedUpdate runs exactly once per frame, even when timeScale is 0. Unity runs it on
            // its own fixed clock, zero or more times a frame, and not at all when timeScale is 0.
            Broadcast("FixedUpdate");
            Triggers();
            Broadcast("Update");
            foreach (Coroutine co in coroutines.ToList())
                if (!Live(co.owner))
                    co.done = true;
                else if (co.resumeFrame <= Time.frameCount && co.resumeTime <= Time.time + 0.0001f && (co.waitFor == null || co.waitFor.done) && (co.www == null || co.www.isDone))
                    Resume(co);
            coroutines.RemoveAll(co => co.done);
            foreach (Invocation i in invokes.OrderBy(i => i.at).ToList())
                if (i.at <= Time.time + 0.0001f && invokes.Contains(i))
                {
                    if (i.rate < 0 || !i.owner)
                        invokes.Remove(i);
                    else
                        i.at += i.rate;
                    if (i.owner)
                        Call(i.owner, i.method);
                }
            Broadcast("LateUpdate");
            foreach (Camera cam in All<Camera>().Where(c => c.enabled).ToList())
            {
                Camera.current = cam;
                foreach (MonoBehaviour b in behaviours.ToList())
                    if (Live(b) && b.renderer && b.renderer.isVisible && Method(b.GetType(), "OnWillRenderObject") != null)
                        Call(b, "OnWillRenderObject");
            }
            foreach (Animation a in All<Animation>())
                a.Advance(Time.deltaTime);
            Input.EndFrame();
            foreach (Object o in toDestroy.ToList())
                DestroyNow(o);
            toDestroy.Clear();
            if (levelToLoad != null)
            {
                string name = levelToLoad;
                levelToLoad = null;
                Load(name);
            }
        }

        internal static IEnumerable<T> All<T>() where T : Component
        {
            return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).Where(c => !c.destroyed).ToList();
        }

        private static bool Live(MonoBehaviour b) { return b && b.gameObject.inScene && b.gameObject.activeInHierarchy; }

        private static void Broadcast(string message)
        {
            foreach (MonoBehaviour b in behaviours.ToList())
                if (b.started && b.enabled && Live(b))
                    Call(b, message);
        }

        // Awake and OnEnable, for each behaviour whose object is now active in the scene.
        internal static void WakeUp()
        {
            if (building)
                return;
            foreach (MonoBehaviour b in behaviours.ToList())
                if (!b.awake && Live(b))
                {
                    b.awake = true;
                    Call(b, "Awake");
                    Call(b, "OnEnable");
                }
        }

        private static void Triggers()
        {
            // Trigger messages pass only between enabled CharacterControllers and enabled trigger
            // colliders. Each trigger is an unrotated box of size centred on its position, and the
            // controller is a vertical column rising height from its position. Unity tests real
            // collider shapes, including rigidbodies.
            var triggers = All<Collider>().Where(c => c.isTrigger && c.enabled && !(c is CharacterController)).ToList();
            foreach (CharacterController cc in All<CharacterController>().Where(c => c.enabled))
                foreach (Collider t in triggers)
                {
                    if (!cc || !t)
                        continue;
                    Vector3 d = cc.transform.position - t.transform.position;
                    bool inside = Math.Abs(d.x) <= t.size.x / 2 && d.y <= t.size.y / 2 && d.y + cc.height >= -t.size.y / 2 && Math.Abs(d.z) <= t.size.z / 2;
                    bool wasInside = contacts.Contains((cc, t));
                    string message = inside ? (wasInside ? "OnTriggerStay" : "OnTriggerEnter") : (wasInside ? "OnTriggerExit" : null);
                    if (inside)
                        contacts.Add((cc, t));
                    else
                        contacts.Remove((cc, t));
                    if (message != null)
                    {
                        cc.gameObject.SendMessage(message, t);
                        if (t)
                            t.gameObject.SendMessage(message, cc);
                    }
                }
            contacts.RemoveWhere(p => !p.Item1 || !p.Item2 || !p.Item2.enabled);
        }

        internal static MethodInfo Method(Type type, string name)
        {
            MethodInfo m;
            if (!methods.TryGetValue((type, name), out m))
            {
                for (Type t = type; m == null && t != null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
                methods[(type, name)] = m;
            }
            return m;
        }

        internal static object Invoke(MonoBehaviour b, MethodInfo m, object value)
        {
            try
            {
                return m.Invoke(b, m.GetParameters().Length == 1 ? new[] { value } : null);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        // Sends a message: the method of that name, of any visibility; one that returns IEnumerator runs as a coroutine.
        internal static void Call(MonoBehaviour b, string message, object value = null)
        {
            MethodInfo m = Method(b.GetType(), message);
            if (m == null)
                return;
            IEnumerator routine = Invoke(b, m, value) as IEnumerator;
            if (routine != null)
                b.StartCoroutine(routine);
        }

        internal static void Resume(Coroutine co)
        {
            bool more = co.routine.MoveNext();
            co.done = !more;
            object current = more ? co.routine.Current : null;
            co.resumeFrame = Time.frameCount + 1;
            co.resumeTime = current is WaitForSeconds ? Time.time + ((WaitForSeconds)current).seconds : 0f;
            co.waitFor = current as Coroutine;
            co.www = current as WWW;
        }

        private static IEnumerable<Transform> Descendants(Transform t)
        {
            yield return t;
            foreach (Transform child in t.children.ToList())
                foreach (Transform d in Descendants(child))
                    yield return d;
        }

        internal static bool PathEndsWith(Transform t, string[] path)
        {
            for (int i = path.Length - 1; i >= 0; i--, t = t.parent)
                if (t == null || t.name != path[i])
                    return false;
            return true;
        }

        private static void DestroyNow(Object o)
        {
            if (!o)
                return;
            GameObject go = o as GameObject;
            if (go == null)
            {
                // A destroyed component is only marked and gets no OnDestroy, unlike Unity, which
                // calls OnDestroy on a destroyed MonoBehaviour.
                o.destroyed = true;
                return;
            }
            foreach (Transform t in Descendants(go.transform).ToList())
            {
                foreach (MonoBehaviour b in t.gameObject.components.OfType<MonoBehaviour>().Where(b => b.awake).ToList())
                    Call(b, "OnDestroy");
                t.gameObject.destroyed = true;
                foreach (Component c in t.gameObject.components)
                    c.destroyed = true;
                objects.Remove(t.gameObject);
                behaviours.RemoveAll(b => b.gameObject == t.gameObject);
            }
            if (go.transform.parent != null)
                go.transform.parent.children.Remove(go.transform);
            invokes.RemoveAll(i => !i.owner);
        }

        internal static GameObject Clone(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name) { tag = original.tag, active = original.active };
            map[original] = copy;
            map[original.transform] = copy.transform;
            copy.transform.parent = parent;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            copy.transform.localScale = original.transform.localScale;
            foreach (Component c in original.components.Where(c => !(c is Transform)))
            {
                Component cc = (Component)c.ShallowCopy();
                if (cc is MonoBehaviour)
                    ((MonoBehaviour)cc).awake = ((MonoBehaviour)cc).started = false;
                cc.OnCloned();
                map[c] = cc;
                copy.Attach(cc);
            }
            foreach (Transform child in original.transform.children.ToList())
                Clone(child.gameObject, copy.transform, map);
            return copy;
        }
    }
}
