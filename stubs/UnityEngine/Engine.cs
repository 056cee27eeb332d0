// Stand-in for the Unity engine's runtime: the frame loop (Start, Update, coroutines, Invoke), life-cycle messages,
// end-of-frame destruction, scene loading by build index and Instantiate's deep copy. The start program steps it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal class Invocation
        {
            public MonoBehaviour target;
            public string method;
            public float due;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<int, KeyValuePair<string, Action>> scenes = new Dictionary<int, KeyValuePair<string, Action>>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        /// <summary>Work a plugin stand-in defers to the next frame, as a device answers a call later.</summary>
        internal static readonly List<Action> nextFrame = new List<Action>();
        internal static bool loadingPrefab;
        internal static int frame;
        internal static int pendingLevel = -1;
        internal static int loadedLevel = -1;
        internal static bool quit;

        internal static void RegisterScene(int index, string name, Action build)
        {
            scenes[index] = new KeyValuePair<string, Action>(name, build);
        }

        internal static string SceneName(int index)
        {
            return scenes.TryGetValue(index, out var s) ? s.Key : "";
        }

        /// <summary>Clears every object, scene and timer, as a new run of the program would find them.</summary>
        internal static void Reset()
        {
            objects.Clear();
            invokes.Clear();
            coroutines.Clear();
            doomed.Clear();
            nextFrame.Clear();
            scenes.Clear();
            pendingLevel = loadedLevel = -1;
            quit = false;
            Time.Reset();
            Input.EndFrame();
            // The plugins' sessions and listeners belong to the run too.
            FacebookManager.Reset();
            FacebookAndroid.Reset();
            TwitterManager.Reset();
            TwitterAndroid.Reset();
            GoogleIABManager.Reset();
        }

        internal static MethodInfo Find(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            if (methods.TryGetValue(key, out MethodInfo m))
                return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && mi.GetParameters().Length <= 1)
                    {
                        m = mi;
                        break;
                    }
            methods[key] = m;
            return m;
        }

        /// <summary>Calls a method by name with no argument or the one given; an exception is printed as the engine would log it.</summary>
        internal static object Call(object target, string name, object arg, bool quiet)
        {
            MethodInfo m = Find(target.GetType(), name);
            if (m == null)
            {
                if (!quiet)
                    Debug.LogError("Method " + name + " not found on " + target);
                return null;
            }
            try
            {
                return m.Invoke(target, m.GetParameters().Length == 1 ? new[] { arg } : null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException.ToString());
                return null;
            }
        }

        static void Message(Behaviour b, string name)
        {
            if (b is MonoBehaviour)
                Call(b, name, null, true);
        }

        /// <summary>Brings the behaviours of an object and its children in line with their active and enabled state.</summary>
        internal static void Refresh(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is Behaviour b)
                    Refresh(b);
            foreach (Transform child in go.transform.children.ToArray())
                Refresh(child.gameObject);
        }

        /// <summary>Awake once the object is active, then OnEnable or OnDisable as the behaviour turns on or off.</summary>
        internal static void Refresh(Behaviour b)
        {
            if (b.destroyed)
                return;
            bool on = b.gameObject.activeInHierarchy;
            if (on && !b.awoken)
            {
                b.awoken = true;
                Message(b, "Awake");
            }
            bool want = on && b.enabled && !b.destroyed;
            if (want != b.switchedOn)
            {
                b.switchedOn = want;
                Message(b, want ? "OnEnable" : "OnDisable");
                if (!want && !b.gameObject.activeInHierarchy)
                    coroutines.RemoveAll(co => co.owner == b);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines)
                if (co.owner == owner)
                    co.done = true;
            coroutines.RemoveAll(co => co.owner == owner);
        }

        static void Advance(Coroutine co)
        {
            co.waitFor = null;
            co.waitUntil = 0f;
            while (co.stack.Count > 0)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogError(e.ToString());
                    co.stack.Clear();
                    break;
                }
                if (!moved)
                {
                    co.stack.Pop();
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                if (current is Coroutine other)
                    co.waitFor = other;
                else if (current is WaitForSeconds wait)
                    co.waitUntil = Time.time + wait.seconds;
                // Any other yielded value, WaitForEndOfFrame included, resumes next frame after
                // Update, unlike Unity, where WaitForEndOfFrame resumes late in the same frame.
                co.resumeFrame = frame + 1;
                return;
            }
            co.done = true;
        }

        static bool Alive(Behaviour b)
        {
            return b != null && b.gameObject.activeInHierarchy;
        }

        /// <summary>One frame: Start, Update, Invoke, coroutines, then end-of-frame destruction and scene loading.</summary>
        internal static void Step(float dt)
        {
            frame++;
            Time.Advance(dt);
            Action[] deferred = nextFrame.ToArray();
            nextFrame.Clear();
            foreach (Action a in deferred)
                a();
            List<MonoBehaviour> live = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components.ToArray())
                        if (c is MonoBehaviour b && b.enabled && b.awoken)
                            live.Add(b);
            // No FixedUpdate or LateUpdate message is sent in this frame loop, unlike Unity's.
            foreach (MonoBehaviour b in live)
                if (!b.started && Alive(b) && b.enabled)
                {
                    b.started = true;
                    Message(b, "Start");
                }
            foreach (MonoBehaviour b in live)
                if (b.started && Alive(b) && b.enabled)
                    Message(b, "Update");
            foreach (Invocation i in invokes.ToArray())
                if (i.due <= Time.time && invokes.Remove(i) && i.target)
                    Call(i.target, i.method, null, false);
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || !Alive(co.owner) || co.resumeFrame > frame || co.waitUntil > Time.time || (co.waitFor != null && !co.waitFor.done))
                    continue;
                Advance(co);
            }
            coroutines.RemoveAll(co => co.done || !co.owner);
            GUILayout.shown.Clear();
            // OnGUI runs once a frame, unlike Unity, which calls it for each GUI event such as
            // layout and repaint.
            foreach (MonoBehaviour b in live)
                if (Alive(b) && b.enabled)
                    Call(b, "OnGUI", null, true);
            GUILayout.pressed = null;
            Visibility.Check();
            EndOfFrame();
        }

        internal static void Destroy(Object o, float delay)
        {
            if (o != null)
                doomed.Add(new KeyValuePair<Object, float>(o, Time.time + delay));
        }

        static void EndOfFrame()
        {
            foreach (var pair in doomed.ToArray())
                if (pair.Value <= Time.time)
                {
                    doomed.Remove(pair);
                    Kill(pair.Key);
                }
            Input.EndFrame();
            if (pendingLevel >= 0)
            {
                int level = pendingLevel;
                pendingLevel = -1;
                LoadNow(level);
            }
        }

        static void Kill(Object o)
        {
            if (o.destroyed)
                return;
            if (o is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray())
                    Kill(child.gameObject);
                go.active = false;
                foreach (Component c in go.components.ToArray())
                    if (c is Behaviour b)
                        Refresh(b);
                foreach (Component c in go.components.ToArray())
                    Kill(c);
                if (go.transform.parent != null)
                    go.transform.parent.children.Remove(go.transform);
                objects.Remove(go);
                go.destroyed = true;
            }
            else if (o is Component c)
            {
                if (c is Behaviour b)
                {
                    if (b.switchedOn)
                    {
                        b.switchedOn = false;
                        Message(b, "OnDisable");
                    }
                    if (b.awoken)
                        Message(b, "OnDestroy");
                    if (b is MonoBehaviour mb)
                        StopCoroutines(mb);
                }
                c.destroyed = true;
                c.go.components.Remove(c);
            }
            else
                o.destroyed = true;
        }

        /// <summary>Destroys every object that DontDestroyOnLoad did not keep and builds the scene of that build index.</summary>
        internal static void LoadNow(int level)
        {
            foreach (GameObject go in objects.ToArray())
                if (go.transform.parent == null && !go.kept)
                    Kill(go);
            invokes.RemoveAll(i => !i.target);
            loadedLevel = level;
            if (!scenes.TryGetValue(level, out var scene))
            {
                Debug.LogError("Scene " + level + " is not in the build");
                return;
            }
            Console.WriteLine("== scene " + level + " " + scene.Key);
            scene.Value();
        }
    }

    /// <summary>Instantiate: copies a game object with its children and components, pointing references inside the copy at the copy.</summary>
    internal static class Cloner
    {
        internal static Object Instantiate(Object original)
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            // Anything but a game object or component comes back as the same object, unlike Unity,
            // which also clones materials and other assets.
            if (source == null)
                return original;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            bool prefab = Engine.loadingPrefab;
            Engine.loadingPrefab = false;
            GameObject copy = Copy(source, null, map);
            Engine.loadingPrefab = prefab;
            copy.name = source.name + "(Clone)";
            foreach (Object o in map.Values)
                if (o is Component c && !(c is Transform))
                    Remap(c, map);
            Engine.Refresh(copy);
            return map[original];
        }

        static GameObject Copy(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name);
            copy.tag = source.tag;
            copy.active = source.active;
            map[source] = copy;
            Transform t = copy.transform;
            map[source.transform] = t;
            t.localPosition = source.transform.localPosition;
            t.localRotation = source.transform.localRotation;
            t.localScale = source.transform.localScale;
            if (parent != null)
                t.Attach(parent);
            foreach (Component c in source.components)
            {
                if (c is Transform)
                    continue;
                Component cc = (Component)c.ShallowCopy();
                cc.go = copy;
                if (cc is Behaviour b)
                {
                    b.awoken = b.started = b.switchedOn = false;
                }
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in source.transform.children)
                Copy(child.gameObject, t, map);
            return copy;
        }

        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            // Every instance field is remapped, private ones included, and among collections only
            // arrays; Unity's clone goes by serialized fields, so non-serialized ones start at
            // their defaults, and it remaps lists too.
            for (Type type = c.GetType(); type != typeof(Component); type = type.BaseType)
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(c);
                    if (value is Object o && map.TryGetValue(o, out Object mapped))
                        f.SetValue(c, mapped);
                    else if (value is Array array && typeof(Object).IsAssignableFrom(f.FieldType.GetElementType()))
                    {
                        Array copy = (Array)array.Clone();
                        for (int i = 0; i < copy.Length; i++)
                            if (copy.GetValue(i) is Object e && map.TryGetValue(e, out Object m))
                                copy.SetValue(m, i);
                        f.SetValue(c, copy);
                    }
                }
        }
    }
}
