// Stand-in for the Unity player's host loop: what the engine does with the scripts. The host (a test
// or the example) registers scenes built in code, sets the input and runs frames; Host runs the life
// cycle (Awake, OnEnable, Start, Update, coroutines, Invoke, OnGUI, OnDestroy), messages, contacts,
// destruction and scene loads. No rendering, physics solver or audio: draws and sounds are recorded.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal class Invocation { public MonoBehaviour owner; public string method; public float at; }

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<Invocation> invokes = new List<Invocation>();
        internal static List<string> bundleScenes = new List<string>();
        internal static string pendingLoad;
        static List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        static List<Component> pendingWake = new List<Component>();
        static HashSet<string> touching = new HashSet<string>();
        static int building;
        static bool inEndOfFrame;
        static readonly object noReceiver = new object();
        static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        /// <summary>What a run can read: every log line, the errors, the URLs opened, the scenes loaded.</summary>
        public static List<string> log = new List<string>();
        public static List<string> errors = new List<string>();
        public static List<string> openedURLs = new List<string>();
        public static List<string> loadedScenes = new List<string>();

        /// <summary>Destroys every object and clears scenes, time, input, prefs and records.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray()) if (go.transform.parent == null) DestroyNow(go);
            objects.Clear(); destroyQueue.Clear(); coroutines.Clear(); invokes.Clear(); bundleScenes.Clear();
            scenes.Clear(); pendingWake.Clear(); touching.Clear();
            log.Clear(); errors.Clear(); openedURLs.Clear(); loadedScenes.Clear();
            pendingLoad = null;
            PlayerPrefs.DeleteAll();
            GUI.drawn.Clear();
            AudioSource.played.Clear();
            Time.Reset();
            Input.Reset();
            Random.seed = 1;
            Application.isEditor = false;
            Application.platform = RuntimePlatform.Android;
            Application.loadedLevel = -1;
            Application.loadedLevelName = "";
            Debug.isDebugBuild = false;
            Screen.width = 960;
            Screen.height = 640;
        }

        /// <summary>Registers a scene under the next build index.</summary>
        public static void AddScene(string name, Action build) { scenes.Add(new KeyValuePair<string, Action>(name, build)); }

        /// <summary>Loads a scene at once, as the player does with its first scene.</summary>
        public static void LoadScene(string name)
        {
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && !go.keep && go.transform.parent == null) DestroyNow(go);
            int index = scenes.FindIndex(s => s.Key == name);
            Application.loadedLevel = index;
            Application.loadedLevelName = name;
            Time.timeSinceLevelLoad = 0;
            pendingLoad = null;
            loadedScenes.Add(name);
            Build(index >= 0 ? scenes[index].Value : null);
        }

        /// <summary>Builds objects as a scene load does: every Awake and OnEnable run after the builder.</summary>
        public static void Build(Action build)
        {
            building++;
            try { if (build != null) build(); }
            finally { building--; }
            if (building == 0)
            {
                Component[] wake = pendingWake.ToArray();
                pendingWake.Clear();
                foreach (Component c in wake) Wake(c);
            }
        }

        /// <summary>Turns an object and its children into a prefab: kept out of the scene, copied by Instantiate.</summary>
        public static GameObject Prefab(GameObject go) { MakeAsset(go); return go; }

        /// <summary>Sets the mouse for the next frame.</summary>
        public static void Mouse(Vector3 position, bool pressed) { Input.mousePosition = position; Input.next[0] = pressed; }

        /// <summary>Sets the touches seen from the next frame on.</summary>
        public static void Touches(params Touch[] touches) { Input.touches = touches; }

        /// <summary>The application is paused or resumed by the device.</summary>
        public static void ApplicationPause(bool paused)
        {
            foreach (MonoBehaviour b in Live()) Call(b, "OnApplicationPause", paused, true);
        }

        public static void Frames(int count) { for (int i = 0; i < count; i++) Frame(); }

        /// <summary>Runs frames until the condition holds; false when it never does.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++) { if (condition()) return true; Frame(); }
            return condition();
        }

        /// <summary>One frame: input, Start, Update, contacts, Invoke and coroutines, OnGUI, end of frame, destruction, scene load.</summary>
        public static void Frame(float deltaTime = 1 / 60f)
        {
            Time.Advance(deltaTime);
            Input.NextFrame();
            if (Input.GetMouseButtonDown(0)) MouseDown();
            foreach (MonoBehaviour b in Live())
                if (!b.started && Runs(b)) { b.started = true; StartIfRoutine(b, Call(b, "Start", null, false)); }
            foreach (MonoBehaviour b in Live()) if (b.started && Runs(b)) Call(b, "Update", null, false);
            Contacts();
            foreach (Invocation i in invokes.ToArray())
                if (Time.time >= i.at && invokes.Remove(i) && i.owner) Call(i.owner, i.method, null, false);
            RunCoroutines(false);
            GUI.drawn.Clear();
            foreach (MonoBehaviour b in Live())
                if (b.started && Runs(b)) { GUI.matrix = Matrix4x4.identity; GUI.color = Color.white; GUI.depth = 0; Call(b, "OnGUI", null, false); }
            inEndOfFrame = true;
            RunCoroutines(true);
            inEndOfFrame = false;
            foreach (KeyValuePair<Object, float> d in destroyQueue.ToArray())
                if (d.Value <= Time.time) { destroyQueue.Remove(d); DestroyNow(d.Key); }
            if (pendingLoad != null) LoadScene(pendingLoad);
        }

        internal static string SceneName(int index) { return index >= 0 && index < scenes.Count ? scenes[index].Key : null; }
        internal static bool HasScene(string name) { return scenes.Exists(s => s.Key == name) || bundleScenes.Contains(name); }

        internal static void Log(object message, bool error)
        {
            string line = (error ? "Error: " : "") + message;
            log.Add(line);
            if (error) errors.Add(line);
            Console.WriteLine(line);
        }

        static List<MonoBehaviour> Live()
        {
            List<MonoBehaviour> all = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
                foreach (Component c in go.components) if (c is MonoBehaviour) all.Add((MonoBehaviour)c);
            return all;
        }

        static bool Runs(Behaviour b)
        {
            return !b.destroyed && b.isEnabled && b.gameObject.activeSelf && !b.gameObject.asset;
        }

        internal static void MakeAsset(GameObject go)
        {
            go.asset = true;
            objects.Remove(go);
            foreach (Transform child in go.transform.children) MakeAsset(child.gameObject);
        }

        internal static void Added(Component c)
        {
            if (building > 0) pendingWake.Add(c); else Wake(c);
        }

        /// <summary>Awake once the object is active, then OnEnable when enabled.</summary>
        static void Wake(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b == null || c.destroyed || !c.gameObject.activeSelf || c.gameObject.asset) return;
            if (!b.awoken) { b.awoken = true; Call(b, "Awake", null, false); }
            if (b.isEnabled && !b.destroyed) Call(b, "OnEnable", null, false);
        }

        internal static void SetActive(GameObject go, bool state)
        {
            if (go.activeSelf == state) return;
            go.activeSelf = state;
            foreach (Component c in go.components.ToArray())
            {
                Behaviour b = c as Behaviour;
                if (b == null) continue;
                if (state) { if (building > 0) pendingWake.Add(c); else Wake(c); }
                else if (b.awoken && b.isEnabled && !go.asset) Call(b, "OnDisable", null, false);
            }
        }

        internal static void SetEnabled(Behaviour b, bool state)
        {
            if (b.isEnabled == state) return;
            b.isEnabled = state;
            if (!b.gameObject.activeSelf || b.gameObject.asset) return;
            if (state) Wake(b); else if (b.awoken) Call(b, "OnDisable", null, false);
        }

        static void DestroyNow(Object o)
        {
            if (!o) return;
            GameObject go = o as GameObject;
            if (go == null && o is Transform) go = ((Component)o).gameObject;
            if (go == null)
            {
                DestroyComponent((Component)o);
                return;
            }
            foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
            foreach (Component c in go.components.ToArray()) DestroyComponent(c);
            go.destroyed = true;
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            objects.Remove(go);
        }

        static void DestroyComponent(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b != null && b.awoken)
            {
                if (b.isEnabled && c.gameObject.activeSelf) Call(b, "OnDisable", null, false);
                Call(b, "OnDestroy", null, false);
            }
            c.destroyed = true;
            if (!(c is Transform)) c.gameObject.components.Remove(c);
            coroutines.RemoveAll(r => r.owner == c);
            invokes.RemoveAll(i => i.owner == c);
        }

        /// <summary>Copies an object, its children and its components' public fields; references inside the copy point into the copy.</summary>
        internal static Object Instantiate(Object original)
        {
            GameObject source = original as GameObject;
            if (source == null) source = ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = null;
            Build(() =>
            {
                copy = Clone(source, map);
                copy.name = source.name + "(Clone)";
                foreach (KeyValuePair<Object, Object> pair in map)
                    if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
            });
            return original is GameObject ? copy : map[original];
        }

        static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name);
            go.tag = source.tag;
            go.layer = source.layer;
            go.activeSelf = source.activeSelf;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localScale = source.transform.localScale;
            go.transform.eulerAngles = source.transform.eulerAngles;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                Component n = go.AddComponent(c.GetType());
                if (c is Behaviour) ((Behaviour)n).isEnabled = ((Behaviour)c).isEnabled;
                map[c] = n;
            }
            foreach (Transform child in source.transform.children)
            {
                Transform t = Clone(child.gameObject, map).transform;
                t.parent = go.transform;
                t.localPosition = child.localPosition;
            }
            return go;
        }

        /// <summary>
        /// This copies only public fields not marked NonSerialized; Unity also copies private
        /// fields marked SerializeField, and here other reference values, such as lists, are shared
        /// with the original rather than copied.
        /// </summary>
        static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            for (Type k = from.GetType(); k != typeof(MonoBehaviour) && k != typeof(Behaviour) && k != typeof(Component); k = k.BaseType)
                foreach (FieldInfo f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized) continue;
                    object v = f.GetValue(from);
                    Object o = v as Object;
                    if (!ReferenceEquals(o, null) && map.ContainsKey(o)) v = map[o];
                    Array a = v as Array;
                    if (a != null && typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
                    {
                        Array c = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                        for (int i = 0; i < a.Length; i++)
                        {
                            Object e = (Object)a.GetValue(i);
                            c.SetValue(!ReferenceEquals(e, null) && map.ContainsKey(e) ? map[e] : e, i);
                        }
                        v = c;
                    }
                    f.SetValue(to, v);
                }
        }

        /// <summary>SendMessage: calls the method by name on every script of the object.</summary>
        internal static void Send(GameObject go, string method, object value, bool hasValue, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.destroyed) continue;
                object result = Call(c, method, value, hasValue);
                if (result == noReceiver) continue;
                received = true;
                StartIfRoutine((MonoBehaviour)c, result);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + method + " has no receiver!");
        }

        static void StartIfRoutine(MonoBehaviour owner, object result)
        {
            if (result is IEnumerator) StartCoroutine(owner, (IEnumerator)result);
        }

        /// <summary>Calls a method by name, private ones too; an exception is logged as the engine does.</summary>
        internal static object Call(Component target, string method, object value, bool hasValue)
        {
            MethodInfo m = FindMethod(target.GetType(), method, hasValue);
            if (m == null) return noReceiver;
            ParameterInfo[] ps = m.GetParameters();
            object[] args = null;
            if (ps.Length == 1)
                args = new object[] { hasValue ? value : (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
            try { return m.Invoke(target, args); }
            catch (Exception e)
            {
                Exception inner = e is TargetInvocationException ? e.InnerException : e;
                Debug.LogError(inner.GetType().Name + ": " + inner.Message + " in " + target.GetType().Name + "." + method + "\n" + inner.StackTrace);
                return null;
            }
        }

        static MethodInfo FindMethod(Type type, string name, bool hasValue)
        {
            string key = type.FullName + ":" + name + ":" + hasValue;
            MethodInfo found;
            if (methods.TryGetValue(key, out found)) return found;
            for (Type k = type; k != null && k != typeof(Component) && found == null; k = k.BaseType)
                foreach (MethodInfo m in k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    int count = m.GetParameters().Length;
                    if (m.Name != name || count > 1) continue;
                    if (found == null || (count == 1) == hasValue) found = m;
                }
            methods[key] = found;
            return found;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine();
            co.owner = owner;
            if (routine == null) { co.done = true; return co; }
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            try
            {
                while (co.stack.Count > 0)
                {
                    IEnumerator top = co.stack.Peek();
                    if (!top.MoveNext()) { co.stack.Pop(); continue; }
                    object y = top.Current;
                    if (y is IEnumerator) { co.stack.Push((IEnumerator)y); continue; }
                    co.wait = y;
                    co.frame = (y is WaitForEndOfFrame && !inEndOfFrame) ? Time.frameCount - 1 : Time.frameCount;
                    if (y is WaitForSeconds) co.until = Time.time + ((WaitForSeconds)y).seconds;
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e.GetType().Name + ": " + e.Message + " in a coroutine of " + co.owner.GetType().Name + "\n" + e.StackTrace);
                co.stack.Clear();
            }
            co.done = true;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || !co.owner) continue;
                object w = co.wait;
                bool ready = Time.frameCount > co.frame && (w is WaitForEndOfFrame) == endOfFrame;
                if (w is WaitForSeconds) ready = ready && Time.time >= co.until;
                else if (w is WWW) ready = ready && ((WWW)w).isDone;
                else if (w is Coroutine) ready = ready && ((Coroutine)w).done;
                if (ready) Step(co);
            }
            coroutines.RemoveAll(c => c.done || !c.owner);
        }

        /// <summary>A press sends OnMouseDown to the GUI element, else the collider, under the mouse.</summary>
        static void MouseDown()
        {
            // Only OnMouseDown is sent, and only through Camera.main; Unity also sends OnMouseUp,
            // OnMouseEnter, OnMouseOver, OnMouseExit and OnMouseDrag.
            Camera cam = Camera.main;
            if (cam == null) return;
            GUILayer layer = cam.GetComponent<GUILayer>();
            GUIElement element = layer ? layer.HitTest(Input.mousePosition) : null;
            GameObject target = element ? element.gameObject : null;
            RaycastHit hit;
            if (!target && Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit)) target = hit.collider.gameObject;
            if (target) Send(target, "OnMouseDown", null, false, SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>Colliders whose boxes begin to overlap get OnTriggerEnter or OnCollisionEnter.</summary>
        static void Contacts()
        {
            // Unlike Unity, no Rigidbody is needed, a collider never touches one in its own parent
            // chain, and only the Enter messages are sent, never Stay or Exit.
            List<Collider> all = new List<Collider>();
            foreach (GameObject go in objects.ToArray())
                if (go.activeSelf) foreach (Component c in go.components) if (c is Collider && ((Collider)c).isEnabled) all.Add((Collider)c);
            HashSet<string> now = new HashSet<string>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    if (a.destroyed || b.destroyed || Related(a.transform, b.transform) || !a.Overlaps(b)) continue;
                    string key = a.GetHashCode() + ":" + b.GetHashCode();
                    now.Add(key);
                    if (touching.Contains(key)) continue;
                    if (a.isTrigger || b.isTrigger)
                    {
                        Send(a.gameObject, "OnTriggerEnter", b, true, SendMessageOptions.DontRequireReceiver);
                        Send(b.gameObject, "OnTriggerEnter", a, true, SendMessageOptions.DontRequireReceiver);
                    }
                    else
                    {
                        Send(a.gameObject, "OnCollisionEnter", new Collision(b), true, SendMessageOptions.DontRequireReceiver);
                        Send(b.gameObject, "OnCollisionEnter", new Collision(a), true, SendMessageOptions.DontRequireReceiver);
                    }
                }
            touching = now;
        }

        static bool Related(Transform a, Transform b)
        {
            for (Transform t = a; t != null; t = t.parent) if (t == b) return true;
            for (Transform t = b; t != null; t = t.parent) if (t == a) return true;
            return false;
        }
    }
}
