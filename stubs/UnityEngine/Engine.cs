// Stand-in for the game engine's runtime: scenes, the frame loop with the scripts' lifecycle,
// coroutines, Invoke, plain box physics, destruction at the end of the frame and the log. A host
// program registers its scenes, builds prefabs, feeds keys and steps frames through this class.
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
        class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float due, rate;
        }

        static List<GameObject> objects = new List<GameObject>();
        static List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        static List<Coroutine> coroutines = new List<Coroutine>();
        static List<Invocation> invocations = new List<Invocation>();
        static List<Object> doomed = new List<Object>();
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static bool loading;
        static string nextScene;
        internal static int frame;
        internal static HashSet<KeyCode> held = new HashSet<KeyCode>(), pressed = new HashSet<KeyCode>(), released = new HashSet<KeyCode>();

        /// <summary>Every line printed: logs, toasts, opened addresses, ads, sounds, scene loads.</summary>
        public static List<string> Printed = new List<string>();
        /// <summary>Errors logged, a script's exception among them.</summary>
        public static List<string> Errors = new List<string>();
        /// <summary>Where printed lines are echoed; null echoes nothing.</summary>
        public static TextWriter Out;
        /// <summary>Set by Application.Quit.</summary>
        public static bool Quit;
        /// <summary>The host's input, each frame after Start and before Update, as the UI's events come.</summary>
        public static Action BeforeUpdate;

        public static void Reset()
        {
            // Every object goes as at the end of a frame, so the scripts' statics and events let go of it.
            doomed.AddRange(objects.Where(g => g.transform.parent == null));
            DestroyDoomed();
            objects.Clear();
            scenes.Clear();
            coroutines.Clear();
            invocations.Clear();
            doomed.Clear();
            Physics.touching.Clear();
            held.Clear();
            pressed.Clear();
            released.Clear();
            Printed.Clear();
            Errors.Clear();
            loading = false;
            nextScene = null;
            Quit = false;
            BeforeUpdate = null;
            Application.loadedLevel = -1;
            Application.loadedLevelName = null;
            Time.Reset();
            // Unity's default is 0, which leaves frame time to the real clock.
            Time.captureFramerate = 30;
            PlayerPrefs.Open(null);
            AudioListener.pause = false;
            RenderSettings.skybox = null;
        }

        public static void AddScene(string name, Action build)
        {
            scenes.Add(new KeyValuePair<string, Action>(name, build));
        }

        internal static string SceneName(int index) { return scenes[index].Key; }

        /// <summary>Loads a scene at once, as the engine does with the first scene.</summary>
        public static void LoadScene(string name)
        {
            nextScene = name;
            EndOfFrame();
        }

        internal static void RequestScene(string name) { nextScene = name; }

        /// <summary>Builds an object tree outside every scene: it runs no script and Find does not see it.</summary>
        public static GameObject Prefab(Func<GameObject> build)
        {
            bool was = loading;
            loading = true;
            GameObject root = build();
            loading = was;
            foreach (GameObject g in root.transform.Tree())
                g.prefab = true;
            return root;
        }

        public static void Key(KeyCode key, bool down)
        {
            if (down)
            {
                held.Add(key);
                pressed.Add(key);
            }
            else
            {
                held.Remove(key);
                released.Add(key);
            }
        }

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames && !Quit; i++)
                Frame();
        }

        static void Frame()
        {
            frame++;
            Time.Advance();
            foreach (Behaviour b in Behaviours())
                if (b.awoken && !b.started && b.isActiveAndEnabled && !b.destroyed)
                {
                    b.started = true;
                    Call(b, "Start", null);
                }
            if (BeforeUpdate != null)
                BeforeUpdate();
            // Only Start and Update are sent each frame; FixedUpdate and LateUpdate, which Unity
            // calls, never run here.
            foreach (Behaviour b in Behaviours())
                if (b.started && b.isActiveAndEnabled && !b.destroyed)
                    Call(b, "Update", null);
            foreach (Invocation inv in invocations.ToList())
            {
                if (inv.owner.destroyed)
                    invocations.Remove(inv);
                else if (Time.time >= inv.due)
                {
                    if (inv.rate < 0)
                        invocations.Remove(inv);
                    else
                        inv.due += Math.Max(inv.rate, 1e-4f);
                    Call(inv.owner, inv.method, null);
                }
            }
            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)
                    coroutines.Remove(co);
                else if (frame > co.frame && Time.time >= co.until)
                    Advance(co);
            }
            // Physics steps once a frame, after Update, Invoke and coroutines; Unity steps it
            // before Update on a fixed timestep, as many times as the frame needs, or not at all.
            Physics.Step();
            pressed.Clear();
            released.Clear();
            EndOfFrame();
        }

        static void EndOfFrame()
        {
            DestroyDoomed();
            if (nextScene == null)
                return;
            int index = scenes.FindIndex(s => s.Key == nextScene);
            nextScene = null;
            foreach (GameObject g in Live())
                if (!g.transform.root.gameObject.keep)
                    doomed.Add(g);
            DestroyDoomed();
            Application.loadedLevel = index;
            Application.loadedLevelName = scenes[index].Key;
            Print("scene: " + scenes[index].Key);
            loading = true;
            int first = objects.Count;
            try
            {
                scenes[index].Value();
            }
            finally
            {
                loading = false;
            }
            Wake(objects.Skip(first).ToList());
            DestroyDoomed();
        }

        public static IEnumerable<GameObject> Live()
        {
            return objects.Where(g => !g.destroyed && !g.prefab).ToList();
        }

        static IEnumerable<Behaviour> Behaviours()
        {
            return Live().SelectMany(g => g.components.OfType<Behaviour>()).ToList();
        }

        internal static void Register(GameObject g) { objects.Add(g); }

        static void Wake(List<GameObject> list)
        {
            foreach (GameObject g in list)
                if (g.activeInHierarchy && !g.destroyed)
                    foreach (Behaviour b in g.components.OfType<Behaviour>().ToList())
                        Wake(b);
        }

        static void Wake(Behaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake", null);
            }
            if (b.enabled && !b.onEnabled && b.gameObject.activeInHierarchy && !b.destroyed)
            {
                b.onEnabled = true;
                Call(b, "OnEnable", null);
            }
        }

        static void Sleep(Behaviour b)
        {
            if (b.onEnabled)
            {
                b.onEnabled = false;
                Call(b, "OnDisable", null);
            }
        }

        internal static void Added(Component c)
        {
            if (!loading && c is Behaviour && c.gameObject.activeInHierarchy)
                Wake((Behaviour)c);
        }

        internal static void ActiveChanged(GameObject g, bool nowActive)
        {
            if (loading)
                return;
            if (nowActive)
                Wake(g.transform.Tree().ToList());
            else
                foreach (GameObject t in g.transform.Tree())
                    foreach (Behaviour b in t.components.OfType<Behaviour>().ToList())
                        Sleep(b);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (loading || !b.awoken || !b.gameObject.activeInHierarchy)
                return;
            if (b.enabled)
                Wake(b);
            else
                Sleep(b);
        }

        internal static void Destroy(Object o)
        {
            if (o)
                doomed.Add(o);
        }

        static void DestroyDoomed()
        {
            while (doomed.Count > 0)
            {
                Object o = doomed[0];
                doomed.RemoveAt(0);
                if (!o)
                    continue;
                GameObject g = o as GameObject;
                IEnumerable<Component> comps = g != null ? g.transform.Tree().SelectMany(t => t.components).ToList() : new[] { (Component)o };
                foreach (Behaviour b in comps.OfType<Behaviour>())
                {
                    Sleep(b);
                    if (b.awoken)
                        Call(b, "OnDestroy", null);
                }
                foreach (Component c in comps)
                {
                    c.destroyed = true;
                    c.gameObject.components.Remove(c);
                }
                if (g != null)
                {
                    foreach (GameObject t in g.transform.Tree())
                        t.destroyed = true;
                    if (g.transform.parent != null)
                        g.transform.parent.children.Remove(g.transform);
                }
                if (o is Material)
                    o.destroyed = true;
            }
            objects.RemoveAll(g => g.destroyed);
        }

        internal static Object Instantiate(Object original)
        {
            if (original is Material)
                return new Material((Material)original);
            GameObject source = original is Component ? ((Component)original).gameObject : (GameObject)original;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            bool was = loading;
            loading = true;
            GameObject copy = Clone(source, null, map);
            foreach (KeyValuePair<Object, Object> pair in map.ToList())
                if (pair.Key is Component && !(pair.Key is Transform))
                    CopyFields(pair.Key, pair.Value, map);
            loading = was;
            copy.name = source.name + "(Clone)";
            if (!loading)
                Wake(copy.transform.Tree().ToList());
            return map[original];
        }

        static GameObject Clone(GameObject s, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject g = new GameObject(s.name);
            g.tag = s.tag;
            g.layer = s.layer;
            g.SetActive(s.activeSelf);
            map[s] = g;
            map[s.transform] = g.transform;
            if (parent != null)
                g.transform.SetParent(parent);
            g.transform.localPosition = s.transform.localPosition;
            g.transform.localRotation = s.transform.localRotation;
            g.transform.localScale = s.transform.localScale;
            foreach (Component c in s.components)
                if (!(c is Transform))
                {
                    Component n = (Component)Activator.CreateInstance(c.GetType());
                    n.gameObject = g;
                    g.components.Add(n);
                    map[c] = n;
                }
            foreach (Transform child in s.transform.children)
                Clone(child.gameObject, g.transform, map);
            return g;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            // Copies every instance field, private ones too, except delegates and Behaviour's own
            // fields other than _enabled; Unity clones only serialized fields, so unserialized
            // private state starts at its initial value there.
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!typeof(Delegate).IsAssignableFrom(f.FieldType) && f.DeclaringType != typeof(Behaviour) || f.Name == "_enabled")
                        f.SetValue(to, Map(f.GetValue(from), map));
        }

        static object Map(object v, Dictionary<Object, Object> map)
        {
            Object o = v as Object;
            if (!(o is null))
                return map.TryGetValue(o, out Object m) ? m : v;
            Array a = v as Array;
            if (a != null)
            {
                Array n = (Array)a.Clone();
                for (int i = 0; i < a.Length; i++)
                    n.SetValue(Map(a.GetValue(i), map), i);
                return n;
            }
            IList l = v as IList;
            if (l != null && v.GetType().IsGenericType)
            {
                IList n = (IList)Activator.CreateInstance(v.GetType());
                foreach (object item in l)
                    n.Add(Map(item, map));
                return n;
            }
            return v;
        }

        /// <summary>Calls a script's message by name, private ones too; an exception is logged as an error.</summary>
        internal static void Call(Component c, string name, object arg)
        {
            Type type = c.GetType();
            MethodInfo m;
            if (!methods.TryGetValue((type, name), out m))
            {
                for (Type t = type; m == null && t != null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
                methods[(type, name)] = m;
            }
            if (m == null)
                return;
            try
            {
                // A message returning IEnumerator is not started as a coroutine here, unlike Unity
                // with Start: only the iterator is made and dropped, so its body never runs.
                m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException);
            }
        }

        internal static void LogException(Exception e)
        {
            string at = (e.StackTrace ?? "").Split('\n').FirstOrDefault() ?? "";
            Debug.LogError(e.GetType().Name + ": " + e.Message + " " + at.Trim());
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            bool more;
            try
            {
                more = co.routine.MoveNext();
            }
            catch (Exception e)
            {
                LogException(e);
                more = false;
            }
            if (!more)
            {
                coroutines.Remove(co);
                return;
            }
            co.frame = frame;
            // Any yield other than WaitForSeconds resumes one frame later; Unity waits for a
            // yielded coroutine to finish, and resumes WaitForEndOfFrame at the end of the same
            // frame.
            WaitForSeconds w = co.routine.Current as WaitForSeconds;
            co.until = w == null ? 0 : Time.time + w.seconds;
        }

        internal static void Invoke(MonoBehaviour owner, string method, float time, float rate)
        {
            invocations.Add(new Invocation { owner = owner, method = method, due = Time.time + time, rate = rate });
        }

        internal static IEnumerable<BoxCollider> Colliders()
        {
            return Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<BoxCollider>()).Where(c => c.enabled).ToList();
        }

        internal static void Print(string line)
        {
            Printed.Add(line);
            if (Out != null)
                Out.WriteLine(line);
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int frame;
        internal float until;
    }
}
