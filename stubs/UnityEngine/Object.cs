// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component,
// Behaviour, MonoBehaviour): a plain version that runs the project's scripts off the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Runs the engine's object model in plain C#. Objects and scripts are tracked in static lists,
    /// and Destroy only queues. Awake, OnEnable and OnDisable are sent by walking the hierarchy
    /// whenever its active state changes. Instantiate builds the copy while activation is held off,
    /// points references inside it at the copies, then activates it. Coroutines run to their first
    /// yield when started and resume only through Step.
    /// </summary>
    public class Object
    {
        internal bool isDestroyed;
        string _name;

        /// <summary>A component's name is its object's.</summary>
        public string name
        {
            get { return this is Component c && c.gameObject != null ? c.gameObject.name : _name ?? GetType().Name; }
            set { if (this is Component c && c.gameObject != null) c.gameObject.name = value; else _name = value; }
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.isDestroyed, bNull = b is null || b.isDestroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !(o == null); }

        public override bool Equals(object other) { return other is Object o ? this == o : other == null && this == null; }

        public override int GetHashCode() { return base.GetHashCode(); }

        /// <summary>
        /// Gives the bare name, where Unity's ToString adds the type in parentheses, such as "Cube
        /// (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() { return name; }

        /// <summary>
        /// A null original falls to the default case and throws NullReferenceException from
        /// GetType, where Unity throws ArgumentException.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            switch (original)
            {
                case GameObject go: return (T)(Object)Cloner.Clone(go);
                case Component c:
                    var clone = Cloner.Clone(c.gameObject);
                    return (T)(Object)clone.GetComponents<Component>()[Array.IndexOf(c.gameObject.GetComponents<Component>(), c)];
                case Material m: return (T)(Object)new Material(m);
                default:
                    var copy = (T)Activator.CreateInstance(original.GetType(), true);
                    Cloner.CopyFields(original, copy, null);
                    copy.name = original.name + "(Clone)";
                    return copy;
            }
        }

        public static void Destroy(Object obj)
        {
            if (obj is object) Runtime.destroyQueue.Add(obj);
        }

        /// <summary>
        /// For a child object this marks the root of its hierarchy, where Unity applies
        /// DontDestroyOnLoad only to root objects and logs a warning for others.
        /// </summary>
        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.keptOnLoad = true;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true, wasActive, keptOnLoad;

        public int layer;
        public Transform transform { get; }
        public GameObject gameObject { get { return this; } }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            Runtime.objects.Add(this);
            Refresh();
        }

        public bool activeSelf { get { return activeSelfValue; } }

        public bool activeInHierarchy
        {
            get { return !isDestroyed && activeSelfValue && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            activeSelfValue = value;
            Refresh();
        }

        /// <summary>Sends the activation messages to this object and its children when their state changed.</summary>
        internal void Refresh()
        {
            if (Runtime.building > 0) return;
            bool now = activeInHierarchy;
            if (now != wasActive)
            {
                wasActive = now;
                foreach (var c in components.ToArray())
                {
                    if (activeInHierarchy != now) return;
                    if (c is MonoBehaviour mb) { if (now) mb.Activated(); else mb.Deactivated(); }
                }
            }
            foreach (var child in transform.children.ToArray()) child.gameObject.Refresh();
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (c is Behaviour b) Runtime.behaviours.Add(b);
            if (c is MonoBehaviour mb && wasActive && Runtime.building == 0) mb.Activated();
            return c;
        }

        public T GetComponent<T>() { return (T)(object)components.FirstOrDefault(c => c is T); }

        public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }

        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

        /// <summary>
        /// Searches this object and its children whether or not they are active, where Unity's
        /// default returns a component only from an active object.
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            var own = GetComponent<T>();
            if (own != null) return own;
            foreach (var child in transform.children)
            {
                var found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default;
        }

        /// <summary>
        /// Walks the parents whether or not they are active, where Unity's default skips inactive
        /// objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }

        /// <summary>Calls the method of that name, private ones too, on every script of the object.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            // Nothing is logged when no script has the method, where Unity's default
            // RequireReceiver option logs an error.
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour mb) Runtime.Call(mb, methodName, value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
        public void SendMessage(string methodName, object value = null) { gameObject.SendMessage(methodName, value); }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (this is MonoBehaviour mb && mb.awoken && gameObject.activeInHierarchy)
                    Runtime.Call(mb, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        internal void Activated()
        {
            if (!awoken)
            {
                awoken = true;
                Runtime.Call(this, "Awake");
            }
            if (enabled && gameObject.activeInHierarchy) Runtime.Call(this, "OnEnable");
        }

        internal void Deactivated()
        {
            if (awoken && enabled) Runtime.Call(this, "OnDisable");
            StopAllCoroutines();
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + gameObject.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(routine);
            coroutines.Add(co);
            co.Step(this);
            return co;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine == null) return;
            routine.done = true;
            coroutines.Remove(routine);
        }

        public void StopAllCoroutines()
        {
            foreach (var co in coroutines) co.done = true;
            coroutines.Clear();
        }

        public void Invoke(string methodName, float time)
        {
            Runtime.invokes.Add(new Runtime.Invocation { target = this, method = methodName, at = Time.time + time });
        }

        public bool IsInvoking(string methodName)
        {
            return Runtime.invokes.Any(i => i.target == this && i.method == methodName);
        }

        public void CancelInvoke(string methodName)
        {
            Runtime.invokes.RemoveAll(i => i.target == this && i.method == methodName);
        }
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        Func<bool> waiting;

        internal Coroutine(IEnumerator routine) { stack.Push(routine); }

        /// <summary>Runs the routine up to its next yield, unless what it waits for has not come.</summary>
        internal void Step(MonoBehaviour owner)
        {
            if (done || (waiting != null && !waiting())) return;
            waiting = null;
            while (!done && stack.Count > 0)
            {
                var top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Runtime.Report(e); stack.Clear(); break; }
                if (done) return;
                if (!more) { stack.Pop(); continue; }
                switch (top.Current)
                {
                    case IEnumerator nested: stack.Push(nested); continue;
                    case WaitForSeconds w: { float at = Time.time + w.seconds; waiting = () => Time.time >= at; return; }
                    case WaitForSecondsRealtime w: { float at = Time.unscaledTime + w.seconds; waiting = () => Time.unscaledTime >= at; return; }
                    case Coroutine other: waiting = () => other.done; return;
                    default: { int frame = Time.frameCount; waiting = () => Time.frameCount > frame; return; }
                }
            }
            done = true;
            owner.coroutines.Remove(this);
        }
    }

    /// <summary>The engine's inner state: objects, scripts, pending calls and messages.</summary>
    internal static class Runtime
    {
        internal class Invocation { public MonoBehaviour target; public string method; public float at; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Exception> errors = new List<Exception>();
        internal static int building;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var found)) return found;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
            return methods[(type, name)] = found;
        }

        internal static void Call(MonoBehaviour target, string name, object arg = null)
        {
            var m = Find(target.GetType(), name);
            if (m == null) return;
            try
            {
                var result = m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (result is IEnumerator routine && target.gameObject.activeInHierarchy) target.StartCoroutine(routine);
            }
            catch (TargetInvocationException e) { Report(e.InnerException); }
        }

        internal static void Report(Exception e)
        {
            errors.Add(e);
            Debug.LogError(e.ToString());
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.isDestroyed) return;
            if (obj is GameObject go)
            {
                if (go.wasActive) { go.activeSelfValue = false; go.Refresh(); }
                foreach (var child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (var c in go.components.ToArray())
                {
                    if (c is MonoBehaviour mb && mb.awoken) Call(mb, "OnDestroy");
                    c.isDestroyed = true;
                    behaviours.Remove(c as Behaviour);
                }
                go.transform.SetParent(null, false);
                go.isDestroyed = true;
                objects.Remove(go);
                invokes.RemoveAll(i => i.target.gameObject == go);
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    if (mb.awoken && mb.enabled && c.gameObject.activeInHierarchy) Call(mb, "OnDisable");
                    mb.StopAllCoroutines();
                    if (mb.awoken) Call(mb, "OnDestroy");
                    invokes.RemoveAll(i => i.target == mb);
                }
                c.isDestroyed = true;
                c.gameObject.components.Remove(c);
                behaviours.Remove(c as Behaviour);
            }
            else obj.isDestroyed = true;
        }
    }

    /// <summary>Copies a hierarchy as Instantiate does: serialized fields only, references inside it pointed at the copies.</summary>
    internal static class Cloner
    {
        internal static GameObject Clone(GameObject original)
        {
            var map = new Dictionary<object, object>();
            GameObject copy;
            Runtime.building++;
            try
            {
                copy = Copy(original, map);
                foreach (var pair in map.ToArray())
                    if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, map);
            }
            finally { Runtime.building--; }
            copy.name = original.name + "(Clone)";
            copy.Refresh();
            return copy;
        }

        static GameObject Copy(GameObject original, Dictionary<object, object> map)
        {
            var go = new GameObject(original.name) { layer = original.layer, activeSelfValue = original.activeSelfValue };
            map[original] = go;
            map[original.transform] = go.transform;
            go.transform.localPosition = original.transform.localPosition;
            go.transform.localRotation = original.transform.localRotation;
            go.transform.localScale = original.transform.localScale;
            foreach (var c in original.components)
            {
                if (c is Transform) continue;
                var added = go.AddComponent(c.GetType());
                map[c] = added;
                if (c is Behaviour b) ((Behaviour)added).enabled = b.enabled;
            }
            foreach (var child in original.transform.children)
                Copy(child.gameObject, map).transform.SetParent(go.transform, false);
            return go;
        }

        internal static bool Serialized(FieldInfo f)
        {
            return !f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute))
                && (f.IsPublic || f.IsDefined(typeof(SerializeField)));
        }

        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Serialized(f)) yield return f;
        }

        internal static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            foreach (var f in Fields(from.GetType())) f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            if (value is Object o) return map != null && map.TryGetValue(o, out var mapped) ? mapped : o;
            var type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string || type.IsValueType) return value;
            if (value is Array array)
            {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && type.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (var item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            if (type.IsDefined(typeof(SerializableAttribute)) && !(value is Delegate))
            {
                var copy = Activator.CreateInstance(type, true);
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (Serialized(f)) f.SetValue(copy, CopyValue(f.GetValue(value), map));
                return copy;
            }
            return value;
        }
    }
}
