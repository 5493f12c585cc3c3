// Stand-in for the Unity engine (UnityEngine): objects, game objects, components, behaviours, coroutines and the frame loop (EngineHost).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] string objectName = "";
        [NonSerialized] internal bool destroyed;

        public virtual string name { get => objectName; set => objectName = value; }

        // Unity's null: a destroyed object equals null and is false.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;

        public override string ToString() => destroyed ? "null" : name + " (" + GetType().FullName + ")";

        public static T Instantiate<T>(T original) where T : Object => EngineHost.Clone(original, false, default, default);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => EngineHost.Clone(original, true, position, rotation);

        public static void Destroy(Object obj) => EngineHost.Destroy(obj);

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in EngineHost.objects)
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is T t) return t;
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeFlag = true, isAsset;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { owner = this };
            components.Add(transform);
            EngineHost.objects.Add(this);
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeSelf => activeFlag;

        // Prefab assets are never active in the hierarchy.
        public bool activeInHierarchy =>
            !destroyed && !isAsset && activeFlag && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeFlag == value) return;
            bool was = activeInHierarchy;
            activeFlag = value;
            EngineHost.ActivationChanged(this, was);
        }

        /// <summary>
        /// Only a whole name is compared: a name that holds '/' is not followed as a path down the
        /// hierarchy, as Unity's Find does.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in EngineHost.objects)
                if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t) return t;
            return default;
        }

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        // The first T on this object or below it, among active objects only.
        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy) return default;
            T found = GetComponent<T>();
            if (found != null) return found;
            foreach (Transform child in transform.children)
            {
                found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default;
        }

        public T AddComponent<T>() where T : Component
        {
            T c = (T)Activator.CreateInstance(typeof(T), true);
            c.owner = this;
            components.Add(c);
            EngineHost.Attached(c);
            return c;
        }

        // Calls the method on every MonoBehaviour of this (active) object, with or without the value.
        public void SendMessage(string methodName, object value = null)
        {
            if (!activeInHierarchy) return;
            bool received = false;
            foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToArray())
            {
                MethodInfo m = EngineHost.FindMethod(mb.GetType(), methodName, value, true);
                if (m == null) continue;
                received = true;
                m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { value }, null);
            }
            if (!received)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject owner;

        public GameObject gameObject => owner;
        public Transform transform => owner?.transform;

        public override string name
        {
            get => owner is null ? base.name : owner.name;
            set { if (owner is null) base.name = value; else owner.name = value; }
        }

        public T GetComponent<T>() => owner.GetComponent<T>();

        // Engine components react to their object becoming active or inactive, and to each frame.
        internal virtual void OnActivation(bool active) { }
        internal virtual void Tick(float dt) { }
    }

    public class Behaviour : Component
    {
        bool enabledFlag = true;

        public bool enabled
        {
            get => enabledFlag;
            set
            {
                if (enabledFlag == value) return;
                enabledFlag = value;
                if (this is MonoBehaviour mb) EngineHost.EnabledChanged(mb);
            }
        }

        public bool isActiveAndEnabled => enabledFlag && !(owner is null) && owner.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, enableCalled, started, queued;

        public void Invoke(string methodName, float time) => EngineHost.AddInvoke(this, methodName, time);
        public void CancelInvoke() => EngineHost.invokes.RemoveAll(i => ReferenceEquals(i.owner, this));

        // Runs the routine to its first yield at once; the frame loop resumes it.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { owner = this };
            co.stack.Push(routine);
            EngineHost.coroutines.Add(co);
            EngineHost.Advance(co);
            return co;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine co in EngineHost.coroutines)
                if (ReferenceEquals(co.owner, this)) co.done = true;
        }
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// The instance is only constructed here. No Awake or OnEnable is called on it, unlike
        /// Unity's CreateInstance, which calls both.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int yieldFrame;
        internal double resumeTime;
        internal bool done;
    }

    // The host's side of the engine: scene building, the frame loop and the lists it owns.
    public static class EngineHost
    {
        internal sealed class Invocation { internal MonoBehaviour owner; internal MethodInfo method; internal double due; }

        enum Msg { Awake, OnEnable, OnDisable, Start, Update, LateUpdate }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<GameObject> assets = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> sceneQueue = new List<MonoBehaviour>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly Dictionary<Type, MethodInfo[]> lifecycle = new Dictionary<Type, MethodInfo[]>();
        static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        const double Eps = 1e-6;
        const float FrameTime = 1f / 60f;
        static bool loading;
        static int frame;

        public static void Reset()
        {
            foreach (GameObject go in objects.Concat(assets))
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            objects.Clear(); assets.Clear(); behaviours.Clear(); sceneQueue.Clear();
            destroyQueue.Clear(); coroutines.Clear(); invokes.Clear();
            loading = false;
            frame = 0;
            Time.now = 0; Time.deltaTime = 0f;
            Input.Clear();
            PlayerPrefs.Forget();
            ES2.Forget();
            Resources.registry.Clear();
            Social.reported.Clear();
            Application.screenshots.Clear();
        }

        // The folder where PlayerPrefs and ES2 keep their files; with none, they are kept in memory
        // and a scene load empties them.
        public static string saveFolder;

        // A save file holds one "name=value" line for each int or bool.
        internal static Dictionary<string, object> ReadSave(string file)
        {
            Dictionary<string, object> values = new Dictionary<string, object>();
            string path = saveFolder != null ? Path.Combine(saveFolder, file) : null;
            if (path == null || !File.Exists(path)) return values;
            foreach (string line in File.ReadAllLines(path))
            {
                int at = line.IndexOf('=');
                string value = line.Substring(at + 1);
                values[line.Substring(0, at)] = int.TryParse(value, out int number) ? (object)number : bool.Parse(value);
            }
            return values;
        }

        internal static void WriteSave(string file, Dictionary<string, object> values)
        {
            if (saveFolder == null) return;
            Directory.CreateDirectory(saveFolder);
            File.WriteAllLines(Path.Combine(saveFolder, file), values.Select(v => v.Key + "=" + v.Value));
        }

        public static void BeginScene() => loading = true;

        public static void EndScene()
        {
            loading = false;
            MonoBehaviour[] queue = sceneQueue.ToArray();
            sceneQueue.Clear();
            foreach (MonoBehaviour mb in queue)
            {
                mb.queued = false;
                if (!mb.destroyed && !mb.awoken && mb.gameObject.activeInHierarchy) Awaken(mb);
            }
        }

        public static void MakeAsset(GameObject go)
        {
            foreach (GameObject g in Subtree(go))
            {
                g.isAsset = true;
                objects.Remove(g);
                assets.Add(g);
                foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>())
                {
                    mb.queued = false;
                    Forget(mb);
                }
            }
        }

        public static void RegisterResource(string path, Object asset) => Resources.registry[path] = asset;

        public static void PressMouseButton(int button) => Input.pendingMouse.Add(button);
        public static void PressKey(KeyCode key) => Input.pendingKeys.Add(key);

        public static void Run(float seconds)
        {
            int steps = (int)Math.Ceiling(seconds / FrameTime - Eps);
            for (int i = 0; i < steps; i++) Step();
        }

        public static void Step(float dt = FrameTime)
        {
            frame++;
            Time.deltaTime = dt;
            Time.now += dt;
            Input.BeginFrame();
            try
            {
                foreach (MonoBehaviour mb in behaviours.ToArray())
                    if (!mb.started && mb.awoken && !mb.destroyed && mb.isActiveAndEnabled)
                    {
                        mb.started = true;
                        Call(mb, Msg.Start);
                    }
                RunPhase(Msg.Update);
                RunInvokes();
                RunCoroutines();
                RunPhase(Msg.LateUpdate);
                foreach (GameObject go in objects.ToArray())
                    if (go.activeInHierarchy)
                        for (int i = 0; i < go.components.Count; i++) go.components[i].Tick(dt);
                foreach (Object obj in destroyQueue.ToArray())
                {
                    destroyQueue.Remove(obj);
                    DestroyNow(obj);
                }
            }
            finally
            {
                Input.EndFrame();
            }
        }

        static void RunPhase(Msg msg)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.started && !mb.destroyed && mb.isActiveAndEnabled) Call(mb, msg);
        }

        static void RunInvokes()
        {
            foreach (Invocation inv in invokes.Where(i => i.due <= Time.now + Eps).OrderBy(i => i.due).ToArray())
            {
                if (!invokes.Remove(inv) || inv.owner.destroyed) continue;
                try { inv.method.Invoke(inv.owner, BindingFlags.DoNotWrapExceptions, null, null, null); }
                catch (Exception e) { Report(e); }
            }
        }

        static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || co.owner.destroyed || !co.owner.gameObject.activeInHierarchy || co.yieldFrame >= frame) continue;
                bool ready = co.wait is WaitForSeconds ? Time.now + Eps >= co.resumeTime
                    : co.wait is Coroutine inner ? inner.done : true;
                if (ready) Advance(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void Advance(Coroutine co)
        {
            while (co.stack.Count > 0)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Report(e); break; }
                if (!moved) { co.stack.Pop(); continue; }
                if (top.Current is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.wait = top.Current;
                co.yieldFrame = frame;
                if (co.wait is WaitForSeconds w) co.resumeTime = Time.now + w.seconds;
                return;
            }
            co.done = true;
        }

        internal static void AddInvoke(MonoBehaviour owner, string methodName, float time)
        {
            MethodInfo m = FindMethod(owner.GetType(), methodName, null, false);
            if (m == null) Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + methodName + " couldn't be called.");
            else invokes.Add(new Invocation { owner = owner, method = m, due = Time.now + time });
        }

        // A method by name, any visibility, declared on the type or a base; with no parameter or one that takes value.
        internal static MethodInfo FindMethod(Type type, string name, object value, bool allowParameter)
        {
            if (!methods.TryGetValue((type, name), out MethodInfo[] found))
            {
                List<MethodInfo> list = new List<MethodInfo>();
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    list.AddRange(t.GetMethods(Declared).Where(m => m.Name == name && m.GetParameters().Length <= 1));
                methods[(type, name)] = found = list.ToArray();
            }
            foreach (MethodInfo m in found)
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 0) return m;
                Type pt = ps[0].ParameterType;
                if (allowParameter && (value == null ? !pt.IsValueType : pt.IsInstanceOfType(value))) return m;
            }
            return null;
        }

        static void Call(MonoBehaviour mb, Msg msg)
        {
            Type type = mb.GetType();
            if (!lifecycle.TryGetValue(type, out MethodInfo[] ms))
            {
                ms = new MethodInfo[6];
                for (int i = 0; i < ms.Length; i++)
                    for (Type t = type; t != null && t != typeof(MonoBehaviour) && ms[i] == null; t = t.BaseType)
                        ms[i] = t.GetMethod(((Msg)i).ToString(), Declared, null, Type.EmptyTypes, null);
                lifecycle[type] = ms;
            }
            MethodInfo m = ms[(int)msg];
            if (m == null) return;
            try
            {
                object result = m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, null, null);
                if (msg == Msg.Start && result is IEnumerator routine) mb.StartCoroutine(routine);
            }
            catch (Exception e) { Report(e); }
        }

        // As Unity's console: an exception in a script callback is reported and the frame goes on.
        static void Report(Exception e) => Console.Error.WriteLine("Exception in a script: " + e);

        static void Awaken(MonoBehaviour mb)
        {
            mb.awoken = true;
            Call(mb, Msg.Awake);
            if (!mb.destroyed && !mb.enableCalled && mb.isActiveAndEnabled)
            {
                mb.enableCalled = true;
                Call(mb, Msg.OnEnable);
            }
        }

        internal static void Attached(Component c)
        {
            GameObject go = c.gameObject;
            if (go.isAsset) return;
            if (!(c is MonoBehaviour mb))
            {
                if (go.activeInHierarchy) c.OnActivation(true);
                return;
            }
            behaviours.Add(mb);
            if (loading)
            {
                mb.queued = true;
                sceneQueue.Add(mb);
            }
            else if (go.activeInHierarchy) Awaken(mb);
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (!mb.awoken || mb.queued || mb.destroyed || !mb.gameObject.activeInHierarchy) return;
            if (mb.enabled && !mb.enableCalled) { mb.enableCalled = true; Call(mb, Msg.OnEnable); }
            else if (!mb.enabled && mb.enableCalled) { mb.enableCalled = false; Call(mb, Msg.OnDisable); }
        }

        internal static void ActivationChanged(GameObject go, bool wasActive)
        {
            if (go.activeInHierarchy == wasActive) return;
            if (wasActive) Deactivate(go); else Activate(go);
        }

        // go just became active in the hierarchy: first Awake, OnEnable, down its active children.
        static void Activate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                if (c.destroyed) continue;
                if (!(c is MonoBehaviour mb)) c.OnActivation(true);
                else if (mb.queued) continue;
                else if (!mb.awoken) Awaken(mb);
                else if (mb.enabled && !mb.enableCalled) { mb.enableCalled = true; Call(mb, Msg.OnEnable); }
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeFlag && go.activeInHierarchy) Activate(child.gameObject);
        }

        // go just became inactive in the hierarchy: OnDisable and its coroutines stop, down its children.
        static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour mb)) { c.OnActivation(false); continue; }
                if (mb.enableCalled) { mb.enableCalled = false; Call(mb, Msg.OnDisable); }
                mb.StopAllCoroutines();
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeFlag) Deactivate(child.gameObject);
        }

        static List<GameObject> Subtree(GameObject go)
        {
            List<GameObject> list = new List<GameObject> { go };
            for (int i = 0; i < list.Count; i++) list.AddRange(list[i].transform.children.Select(t => t.gameObject));
            return list;
        }

        // Objects are destroyed at the end of the frame.
        internal static void Destroy(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            destroyQueue.Add(obj);
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) Deactivate(go);
                List<GameObject> all = Subtree(go);
                go.transform.parent?.children.Remove(go.transform);
                foreach (GameObject g in all)
                {
                    foreach (Component c in g.components) { Forget(c); c.destroyed = true; }
                    g.destroyed = true;
                    objects.Remove(g);
                    assets.Remove(g);
                }
            }
            else if (obj is Transform)
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb && mb.enableCalled) { mb.enableCalled = false; Call(mb, Msg.OnDisable); }
                c.gameObject.components.Remove(c);
                Forget(c);
                c.destroyed = true;
            }
            else obj.destroyed = true;
        }

        // Takes a behaviour out of the frame loop (destroyed, or made part of an asset).
        static void Forget(Component c)
        {
            if (!(c is MonoBehaviour mb)) return;
            behaviours.Remove(mb);
            sceneQueue.Remove(mb);
            mb.CancelInvoke();
            mb.StopAllCoroutines();
        }

        // Instantiate: a deep copy of the hierarchy of a game object or a component's object (the game
        // instantiates nothing else); fields are copied as the contract says, then Awake/OnEnable.
        internal static T Clone<T>(T original, bool placed, Vector3 position, Quaternion rotation) where T : Object
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject
                ?? throw new ArgumentException("Only game objects and components can be instantiated here.");
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<(Component from, Component to)> pairs = new List<(Component, Component)>();
            GameObject root = CopyObject(source, map, pairs);
            root.name = source.name + "(Clone)";
            if (placed)
            {
                root.transform.position = position;
                root.transform.rotation = rotation;
            }
            foreach ((Component from, Component to) in pairs) CopyFields(from, to, map);
            foreach ((Component _, Component to) in pairs)
                if (!to.destroyed && !to.gameObject.destroyed) Attached(to);
            return original is GameObject ? (T)(Object)root : (T)map[original];
        }

        static GameObject CopyObject(GameObject source, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            GameObject copy = new GameObject(source.name) { activeFlag = source.activeFlag };
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.owner = copy;
                copy.components.Add(n);
                map[c] = n;
                pairs.Add((c, n));
            }
            foreach (Transform child in source.transform.children)
                CopyObject(child.gameObject, map, pairs).transform.SetParent(copy.transform, false);
            return copy;
        }

        // Scripts: public fields; engine components: all their state fields.
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
            {
                bool engine = t.Namespace == "UnityEngine";
                foreach (FieldInfo f in t.GetFields(Declared))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || !Copyable(f.FieldType)) continue;
                    // A script field that is not public is never copied and keeps what its
                    // constructor set. Unity also copies private fields marked with its
                    // SerializeField attribute.
                    if (!engine && !f.IsPublic) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
            }
        }

        /// <summary>
        /// A field of any other class type, or an array or List of one, is not copied and keeps its
        /// constructor value. Unity deep-copies fields whose class is marked Serializable.
        /// </summary>
        static bool Copyable(Type t, bool allowCollection = true)
        {
            if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (!allowCollection) return false;
            if (t.IsArray) return t.GetArrayRank() == 1 && Copyable(t.GetElementType(), false);
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && Copyable(t.GetGenericArguments()[0], false);
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o: return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case Array a:
                    Array array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) array.SetValue(CopyValue(a.GetValue(i), map), i);
                    return array;
                case IList l when !(value is string):
                    IList list = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in l) list.Add(CopyValue(item, map));
                    return list;
                default: return value;
            }
        }
    }
}
