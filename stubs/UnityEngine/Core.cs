// Stand-in for the Unity engine's object model: objects, game objects, components, transforms and
// behaviours. The life cycle, messages and coroutines are run by Host (Host.cs).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }

    public class Object
    {
        string objectName;
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        /// <summary>As in the engine, a destroyed object tests false and equals null.</summary>
        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool aGone = !a, bGone = !b;
            return (aGone || bGone) ? aGone && bGone : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && !this; }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static void Destroy(Object o) { Destroy(o, 0); }
        public static void Destroy(Object o, float t) { if (o) Host.destroyQueue.Add(new KeyValuePair<Object, float>(o, Time.time + t)); }
        public static void DontDestroyOnLoad(Object o) { GameObject go = o as GameObject; (go ? go : ((Component)o).gameObject).keep = true; }
        public static Object Instantiate(Object original) { return Host.Instantiate(original); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Object copy = Host.Instantiate(original);
            Transform t = copy is GameObject ? ((GameObject)copy).transform : ((Component)copy).transform;
            t.position = position;
            t.eulerAngles = rotation.euler;
            return copy;
        }
        public static Object FindObjectOfType(Type type) { Object[] all = FindObjectsOfType(type); return all.Length > 0 ? all[0] : null; }
        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in Host.objects)
                if (go.active)
                    foreach (Component c in go.components)
                        if (type.IsInstanceOfType(c)) found.Add(c);
            return found.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool activeSelf = true, keep, asset;
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; private set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            Host.objects.Add(this);
        }

        public bool active { get { return activeSelf; } set { Host.SetActive(this, value); } }
        public void SetActiveRecursively(bool state)
        {
            Host.SetActive(this, state);
            foreach (Transform child in transform.children.ToArray()) child.gameObject.SetActiveRecursively(state);
        }
        public bool CompareTag(string t) { return tag == t; }

        public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
        public T[] GetComponents<T>() where T : Component { return components.FindAll(c => c is T && !c.destroyed).ConvertAll(c => (T)c).ToArray(); }
        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }
        /// <summary>The first on this object or an active child, searched depth first.</summary>
        public T GetComponentInChildren<T>() where T : Component
        {
            if (!activeSelf) return null;
            T own = GetComponent<T>();
            if (own) return own;
            foreach (Transform child in transform.children)
            {
                T found = child.gameObject.GetComponentInChildren<T>();
                if (found) return found;
            }
            return null;
        }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            Host.Added(c);
            return c;
        }

        public void SendMessage(string method) { Host.Send(this, method, null, false, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string method, object value) { Host.Send(this, method, value, true, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string method, object value, SendMessageOptions options) { Host.Send(this, method, value, true, options); }
        public void BroadcastMessage(string method) { BroadcastMessage(method, null, false, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string method, object value) { BroadcastMessage(method, value, true, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string method, object value, SendMessageOptions options) { BroadcastMessage(method, value, true, options); }
        void BroadcastMessage(string method, object value, bool hasValue, SendMessageOptions options)
        {
            // The options argument is not passed on, so every object is sent DontRequireReceiver,
            // and a broadcast that nothing receives logs no error here, unlike Unity under
            // RequireReceiver.
            Host.Send(this, method, value, hasValue, SendMessageOptions.DontRequireReceiver);
            foreach (Transform child in transform.children.ToArray())
                if (child.gameObject.activeSelf) child.gameObject.BroadcastMessage(method, value, hasValue, options);
        }

        public Camera camera { get { return GetComponent<Camera>(); } }
        public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }

        /// <summary>Finds an active object by name, or by a "parent/child" path.</summary>
        public static GameObject Find(string path)
        {
            string[] parts = path.Trim('/').Split('/');
            foreach (GameObject go in Host.objects.ToArray())
            {
                if (!go.activeSelf || go.name != parts[0]) continue;
                Transform t = go.transform;
                for (int i = 1; i < parts.Length && t != null; i++) t = t.FindChild(parts[i]);
                if (t != null && t.gameObject.activeSelf) return t.gameObject;
            }
            return null;
        }
        public static GameObject[] FindGameObjectsWithTag(string t)
        {
            return Host.objects.FindAll(go => go.activeSelf && go.tag == t).ToArray();
        }
        public static GameObject FindGameObjectWithTag(string t)
        {
            GameObject[] all = FindGameObjectsWithTag(t);
            return all.Length > 0 ? all[0] : null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public bool CompareTag(string t) { return gameObject.tag == t; }
        public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
        public T GetComponentInChildren<T>() where T : Component { return gameObject.GetComponentInChildren<T>(); }
        public void SendMessage(string method) { gameObject.SendMessage(method); }
        public void SendMessage(string method, object value) { gameObject.SendMessage(method, value); }
        public void SendMessage(string method, object value, SendMessageOptions options) { gameObject.SendMessage(method, value, options); }
        public void BroadcastMessage(string method) { gameObject.BroadcastMessage(method); }
        public void BroadcastMessage(string method, object value) { gameObject.BroadcastMessage(method, value); }
        public Camera camera { get { return gameObject.camera; } }
        public GUITexture guiTexture { get { return gameObject.guiTexture; } }
        public AudioSource audio { get { return gameObject.audio; } }
        public Renderer renderer { get { return gameObject.renderer; } }
    }

    public class Behaviour : Component
    {
        internal bool isEnabled = true, awoken, started;
        public bool enabled { get { return isEnabled; } set { Host.SetEnabled(this, value); } }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine); }
        public Coroutine StartCoroutine(string methodName) { return Host.StartCoroutine(this, (IEnumerator)Host.Call(this, methodName, null, false)); }
        public void Invoke(string methodName, float time) { Host.invokes.Add(new Host.Invocation { owner = this, method = methodName, at = Time.time + time }); }
        public void CancelInvoke(string methodName) { Host.invokes.RemoveAll(i => i.owner == this && i.method == methodName); }
        public static void print(object message) { Debug.Log(message); }
    }

    public class Transform : Component
    {
        internal List<Transform> children = new List<Transform>();
        Transform parentTransform;
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 eulerAngles;

        public Vector3 position
        {
            // World position is the sum of the parents' positions; parent rotation and scale are
            // ignored, unlike Unity.
            get { return parentTransform != null ? parentTransform.position + localPosition : localPosition; }
            set { localPosition = parentTransform != null ? value - parentTransform.position : value; }
        }
        /// <summary>Setting the parent keeps the world position; a child of a prefab becomes part of it.</summary>
        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                Vector3 world = position;
                if (parentTransform != null) parentTransform.children.Remove(this);
                parentTransform = value;
                if (value != null) { value.children.Add(this); if (value.gameObject.asset) Host.MakeAsset(gameObject); }
                position = world;
            }
        }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.Find(c => c.gameObject.name == part);
                if (t == null) return null;
            }
            return t;
        }
        public Transform FindChild(string path) { return Find(path); }
        public void Rotate(Vector3 euler)
        {
            // Angles are added per axis and wrapped to 0–360, not composed as rotations in local
            // space as Unity does.
            Vector3 e = eulerAngles + euler;
            eulerAngles = new Vector3(Wrap(e.x), Wrap(e.y), Wrap(e.z));
        }
        static float Wrap(float a) { a %= 360; return a < 0 ? a + 360 : a; }
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal float until;
        internal int frame;
        internal bool done;
    }
}
