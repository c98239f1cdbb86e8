// Stand-in for the Unity engine's player loop (the host's part): the world of live objects, messages
// found by reflection, coroutines, Instantiate/Destroy, scene loading and the frame step that the
// start and the tests drive.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal static List<GameObject> objects = new List<GameObject>();
        private static List<Routine> routines = new List<Routine>();
        private static List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
        private static List<Component> deferredAwake;
        private static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static List<string> sceneOrder = new List<string>();
        private static string pendingLevel;
        private static bool quitRequested;
        private static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        /// <summary>Exceptions thrown by the game's messages, logged and kept as the engine does.</summary>
        public static List<Exception> exceptions = new List<Exception>();
        public static bool running = true;
        public static int frameCount;

        private class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public object waitingOn;
            public float until;
            public int frame;
        }

        /// <summary>Clears the world, the clock and the input, ready for a new run.</summary>
        public static void Reset(string dataPath, int seed)
        {
            foreach (GameObject go in objects.ToArray()) DestroyTree(go);
            objects.Clear();
            routines.Clear();
            doomed.Clear();
            scenes.Clear();
            sceneOrder.Clear();
            exceptions.Clear();
            pendingLevel = null;
            quitRequested = false;
            running = true;
            frameCount = 0;
            Application.persistentDataPath = dataPath;
            Application.loadedLevelName = null;
            Time.time = 0f;
            Time.realtimeSinceStartup = 0f;
            Time.timeScale = 1f;
            Time.deltaTime = 0f;
            Physics.gravity = new Vector3(0, -9.81f, 0);
            Physics.touching.Clear();
            Random.Reseed(seed);
            Input.Clear();
            GUI.Clear();
        }

        public static void RegisterScene(string name, Action builder)
        {
            scenes[name] = builder;
            sceneOrder.Add(name);
        }

        /// <summary>Loads a scene now, as the engine does with the first scene.</summary>
        public static void LoadScene(string name)
        {
            pendingLevel = name;
            FinishLoad();
        }

        internal static void RequestLevel(string name) { pendingLevel = name; }
        internal static void RequestLevel(int index) { pendingLevel = sceneOrder[index]; }
        internal static void RequestQuit() { quitRequested = true; }

        /// <summary>One frame: starts, FixedUpdate and physics, Update, coroutines, OnGUI, then the end
        /// of the frame (destroys, a requested scene load, a requested quit).</summary>
        public static void Step()
        {
            if (!running) return;
            frameCount++;
            // Every frame advances a fixed 0.02 s of scaled time, and FixedUpdate runs once per
            // frame unless time is paused. In Unity, deltaTime follows real frame time and
            // FixedUpdate can run zero or several times in one frame.
            Time.deltaTime = 0.02f * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.realtimeSinceStartup += 0.02f;
            foreach (MonoBehaviour b in Behaviours())
            {
                // Start runs here even for a script whose enabled is false. Unity holds Start back
                // until the script is enabled.
                if (b.started || !b.awoken || !Live(b)) continue;
                b.started = true;
                Send(b, "Start");
            }
            if (Time.timeScale > 0)
            {
                Broadcast("FixedUpdate");
                Physics.Simulate(Time.fixedDeltaTime);
            }
            Broadcast("Update");
            RunRoutines();
            GUI.BeginFrame();
            Broadcast("OnGUI");
            GUI.EndFrame();
            Input.EndFrame();
            EndOfFrame();
        }

        public static void Run(float seconds)
        {
            int frames = Mathf.RoundToInt(seconds / 0.02f);
            for (int i = 0; i < frames && running; i++) Step();
        }

        private static void EndOfFrame()
        {
            foreach (KeyValuePair<Object, float> d in doomed.ToArray())
            {
                if (d.Value > Time.time) continue;
                doomed.Remove(d);
                DestroyNow(d.Key);
            }
            if (pendingLevel != null) FinishLoad();
            if (quitRequested)
            {
                quitRequested = false;
                Broadcast("OnApplicationQuit");
                running = false;
            }
        }

        private static void FinishLoad()
        {
            string name = pendingLevel;
            pendingLevel = null;
            foreach (GameObject go in objects.ToArray())
                if (go.transform.parent == null && !go.kept) DestroyNow(go);
            Application.loadedLevelName = name;
            Application.loadedLevel = sceneOrder.IndexOf(name);
            deferredAwake = new List<Component>();
            try { scenes[name](); }
            finally
            {
                List<Component> waiting = deferredAwake;
                deferredAwake = null;
                foreach (Component c in waiting)
                    if (Live(c)) Awaken(c);
            }
            EndOfFrame();
        }

        internal static void Awaken(Component c)
        {
            MonoBehaviour b = c as MonoBehaviour;
            if (b == null || b.awoken) return;
            if (deferredAwake != null) { deferredAwake.Add(c); return; }
            b.awoken = true;
            Send(b, "Awake");
        }

        private static bool Live(Component c)
        {
            return !c.destroyed && !c.owner.destroyed && c.owner.active;
        }

        private static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> all = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.active)
                    foreach (Component c in go.components)
                        if (c is MonoBehaviour) all.Add((MonoBehaviour)c);
            return all;
        }

        public static void Broadcast(string message, params object[] args)
        {
            foreach (MonoBehaviour b in Behaviours())
                if (b.awoken && Live(b) && b.enabled) Send(b, message, args);
        }

        internal static void SendToObject(GameObject go, string message, params object[] args)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour && ((MonoBehaviour)c).awoken && Live(c)) Send((MonoBehaviour)c, message, args);
        }

        private static MethodInfo Find(Type type, string message)
        {
            string key = type.FullName + "." + message;
            MethodInfo m;
            if (methods.TryGetValue(key, out m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethod(message, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
            methods[key] = m;
            return m;
        }

        private static void Send(MonoBehaviour b, string message, params object[] args)
        {
            MethodInfo m = Find(b.GetType(), message);
            if (m == null) return;
            object result = Invoke(m, b, m.GetParameters().Length == 0 ? null : args);
            if (result is IEnumerator) StartCoroutine(b, (IEnumerator)result);
        }

        private static object Invoke(MethodInfo m, object target, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e)
            {
                exceptions.Add(e.InnerException);
                Debug.LogError(e.InnerException.ToString());
                return null;
            }
        }

        // ---- coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            Routine r = new Routine { owner = owner, body = body };
            if (Advance(r)) routines.Add(r);
            return new Coroutine();
        }

        private static bool Advance(Routine r)
        {
            bool more;
            try { more = r.body.MoveNext(); }
            catch (Exception e)
            {
                exceptions.Add(e);
                Debug.LogError(e.ToString());
                return false;
            }
            if (!more) return false;
            r.waitingOn = r.body.Current;
            r.frame = frameCount;
            if (r.waitingOn is WaitForSeconds) r.until = Time.time + ((WaitForSeconds)r.waitingOn).seconds;
            return true;
        }

        private static void RunRoutines()
        {
            foreach (Routine r in routines.ToArray())
            {
                // Routines stop only when their script or its object is destroyed. Unity also
                // stops a GameObject's coroutines when the object is deactivated.
                if (r.owner.destroyed || r.owner.owner.destroyed) { routines.Remove(r); continue; }
                // Any yielded value other than WaitForSeconds waits exactly one frame, and that
                // includes a Coroutine returned by StartCoroutine. Unity waits for a yielded
                // Coroutine to finish.
                if (r.waitingOn is WaitForSeconds ? Time.time < r.until : r.frame == frameCount) continue;
                if (!Advance(r)) routines.Remove(r);
            }
        }

        // ---- lifetime

        internal static void Destroy(Object obj, float delay)
        {
            if (!ReferenceEquals(obj, null)) doomed.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        /// <summary>
        /// Destroyed scripts get no OnDisable or OnDestroy message here, unlike Unity, which sends
        /// them.
        /// </summary>
        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            if (obj is GameObject)
            {
                GameObject go = (GameObject)obj;
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                DestroyTree(go);
            }
            else if (obj is Component)
            {
                ((Component)obj).owner.components.Remove((Component)obj);
                obj.destroyed = true;
            }
            else obj.destroyed = true;
        }

        private static void DestroyTree(GameObject go)
        {
            go.destroyed = true;
            objects.Remove(go);
            foreach (Component c in go.components) c.destroyed = true;
            foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
        }

        /// <summary>Copies a game object with its children and components; field values are copied,
        /// and references into the copied hierarchy point at the copies.</summary>
        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            GameObject source = original is Component ? ((Component)original).gameObject : (GameObject)original;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(source, map);
            // The clone is always made active. In Unity, cloning an inactive object gives an
            // inactive clone.
            copy.activeSelf = true;
            copy.name = source.name + "(Clone)";
            if (position.HasValue) copy.transform.position = position.Value;
            if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
            foreach (Object o in new List<Object>(map.Values))
                if (o is Component && ((Component)o).owner.active) Awaken((Component)o);
            return map[original];
        }

        private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name);
            copy.activeSelf = source.activeSelf;
            copy.layer = source.layer;
            copy.tag = source.tag;
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            foreach (Component c in source.components)
                if (!(c is Transform)) map[c] = copy.Attach((Component)Activator.CreateInstance(c.GetType(), true));
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.parentTransform = copy.transform;
                copy.transform.children.Add(childCopy.transform);
            }
            return copy;
        }

        // Scripts keep their public fields, as the engine serializes them; engine components keep all
        // but the non-serialized ones.
        private static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                // Private script fields marked SerializeField are not copied, unlike Unity, which
                // serializes them. Instances of plain serializable classes in copied fields are
                // shared with the original, while Unity gives the clone its own copies.
                foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                    if ((engine || f.IsPublic) && !f.IsNotSerialized) f.SetValue(to, MapValue(f.GetValue(from), map));
            }
        }

        private static object MapValue(object value, Dictionary<Object, Object> map)
        {
            Object o = value as Object;
            if (!ReferenceEquals(o, null) && map.ContainsKey(o)) return map[o];
            Array array = value as Array;
            if (array == null) return value;
            Array copy = (Array)array.Clone();
            for (int i = 0; i < copy.Length; i++) copy.SetValue(MapValue(copy.GetValue(i), map), i);
            return copy;
        }
    }
}
