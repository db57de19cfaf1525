// Stand-in for the engine's player loop: object registry, script lifecycle by reflection, coroutines, cloning, the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The stand-in's own host-facing API (not part of the engine): reset, start the built scene, run frames.
    /// A frame is 1/60 s of real time: Start for new scripts, fixed steps (FixedUpdate, then 2D physics) as the
    /// scaled time allows, Update, coroutines, animators, LateUpdate, visibility, audio and particle timers,
    /// queued destroys, then the one-frame input is cleared.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        /// <summary>Components that went live (awake, enabled, on an active object), in that order; those no longer live are dropped at the end of the frame.</summary>
        internal static readonly List<Component> live = new List<Component>();
        static readonly Dictionary<Type, MethodInfo[]> loopMethods = new Dictionary<Type, MethodInfo[]>();
        static readonly string[] loopNames = { "FixedUpdate", "Update", "LateUpdate" };
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();
        internal static bool sceneStarted;

        /// <summary>Live game objects in creation order.</summary>
        public static IReadOnlyList<GameObject> AllObjects => objects;

        /// <summary>Drops every object and all engine state; player prefs are (re)loaded from prefsPath (null: kept in memory only).</summary>
        public static void Reset(string prefsPath)
        {
            foreach (GameObject g in objects)
            {
                g.isDestroyed = true;
                g.components.ForEach(c => c.isDestroyed = true);
            }
            objects.Clear();
            coroutines.Clear();
            live.Clear();
            toDestroy.Clear();
            sceneStarted = false;
            Time.Reset();
            Input.ClearTouches();
            Input.EndFrame();
            Debug.Logs.Clear();
            PlayerPrefs.Load(prefsPath);
            Physics2D.Reset();
            AudioListener.volume = 1;
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
            Application.targetFrameRate = -1;
            Application.QuitRequested = false;
        }

        /// <summary>The scene is built: Awake then OnEnable for every component of every active object, in creation order.
        /// From now on new components wake at once.</summary>
        public static void StartScene()
        {
            sceneStarted = true;
            foreach (GameObject g in objects.ToArray())
            {
                foreach (Component c in g.components.ToArray())
                {
                    if (!c.isDestroyed && g.activeInHierarchy)
                    {
                        Wake(c);
                    }
                }
            }
        }

        public static void Frame()
        {
            Time.frameCount++;
            // Each frame advances exactly 1/60 s whatever the wall clock shows, so runs repeat
            // exactly; the engine measures the real length of every frame.
            Time.unscaledDeltaTime = 1f / 60f;
            Time.unscaled += 1.0 / 60.0;
            float dt = Time.unscaledDeltaTime * Time.timeScale;
            Time.deltaTimeNow = dt;
            RunStarts();
            Time.fixedAccumulator += dt;
            // The number of fixed steps has no cap like the engine's maximum delta time: with
            // timeScale 10 a frame brings 10/60 ≈ 0.167 s, which for a fixedDeltaTime of 0.02 runs
            // 8 steps and carries about 0.007 s into the next frame.
            while (Time.fixedAccumulator >= Time.fixedDeltaTime - 1e-6)
            {
                Time.fixedAccumulator -= Time.fixedDeltaTime;
                Time.fixedTimeNow += Time.fixedDeltaTime;
                Time.inFixed = true;
                CallAll(0);
                Physics2D.Step(Time.fixedDeltaTime);
                Time.inFixed = false;
            }
            Time.now += dt;
            RunStarts();
            CallAll(1);
            RunCoroutines();
            ForEach<Animator>(a => a.Advance(dt));
            CallAll(2);
            Camera cam = Camera.main;
            Bounds view = cam != null ? cam.View : default;
            ForEach<Component>(c =>
            {
                if (c is Renderer r) r.CheckVisible(cam != null, view);
                else if (c is AudioSource a) a.Tick(Time.unscaledDeltaTime);
                else if (c is ParticleSystem p) p.Tick(dt);
            });
            ProcessDestroys();
            live.RemoveAll(c => !(c.listed = c.isLive));
            Input.EndFrame();
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds * 60); i > 0; i--)
            {
                Frame();
            }
        }

        /// <summary>Sends a message (e.g. OnApplicationPause with true/false, OnApplicationQuit with null) to every active object.</summary>
        public static void SendToAll(string message, object arg)
        {
            foreach (GameObject g in objects.ToArray())
            {
                Send(g, message, arg != null, t => arg, SendMessageOptions.DontRequireReceiver);
            }
        }

        // ---- lifecycle ----

        internal static void Wake(Component c)
        {
            if (!c.awakeCalled)
            {
                c.awakeCalled = true;
                c.EngineAwake();
            }
            Refresh(c);
        }

        /// <summary>Brings the live state (OnEnable/OnDisable) in line with enabled and active.</summary>
        internal static void Refresh(Component c)
        {
            bool now = sceneStarted && c.awakeCalled && !c.isDestroyed && c.IsEnabled && c.gameObject.activeInHierarchy;
            if (now != c.isLive)
            {
                c.isLive = now;
                if (now && !c.listed)
                {
                    c.listed = true;
                    live.Add(c);
                }
                if (now) c.EngineEnable(); else c.EngineDisable();
            }
        }

        internal static IEnumerable<GameObject> Subtree(GameObject g)
        {
            yield return g;
            foreach (Transform t in g.transform.children.ToArray())
            {
                foreach (GameObject d in Subtree(t.gameObject))
                {
                    yield return d;
                }
            }
        }

        /// <summary>Applies a change of active state or parent, then wakes what became active and
        /// disables (and stops the coroutines of) what became inactive.</summary>
        internal static void ChangeActivity(GameObject root, Action change)
        {
            GameObject[] tree = Subtree(root).ToArray();
            bool[] was = tree.Select(g => g.activeInHierarchy).ToArray();
            change();
            for (int i = 0; i < tree.Length; i++)
            {
                bool now = tree[i].activeInHierarchy;
                if (was[i] == now)
                {
                    continue;
                }
                foreach (Component c in tree[i].components.ToArray())
                {
                    if (c.isDestroyed || tree[i].activeInHierarchy != now)
                    {
                        continue;
                    }
                    if (now && sceneStarted) Wake(c); else Refresh(c);
                    if (!now && c is MonoBehaviour mb) StopCoroutines(co => co.owner == mb);
                }
            }
        }

        internal static void Destroy(Object obj)
        {
            if (obj is GameObject || (obj is Component && !(obj is Transform)))
            {
                if (!toDestroy.Contains(obj)) toDestroy.Add(obj);
            }
            else if (!(obj is null))
            {
                obj.isDestroyed = true;
            }
        }

        static void ProcessDestroys()
        {
            while (toDestroy.Count > 0)
            {
                Object obj = toDestroy[0];
                toDestroy.RemoveAt(0);
                if (obj.isDestroyed) continue;
                if (obj is Component comp)
                {
                    Kill(comp);
                    comp.gameObject.components.Remove(comp);
                    continue;
                }
                GameObject g = (GameObject)obj;
                GameObject[] tree = Subtree(g).ToArray();
                g.SetActive(false);
                foreach (GameObject d in tree)
                {
                    d.components.ForEach(Kill);
                    d.isDestroyed = true;
                }
                g.transform.parentT?.children.Remove(g.transform);
            }
            objects.RemoveAll(o => o.isDestroyed);
        }

        static void Kill(Component c)
        {
            c.isDestroyed = true;
            Refresh(c);
            if (c is MonoBehaviour mb) StopCoroutines(co => co.owner == mb);
            if (c.awakeCalled) c.EngineDestroy();
        }

        internal static Object FindObjectOfType(Type type)
        {
            foreach (GameObject g in objects)
            {
                // The first match in creation order is returned; the engine promises no order
                // among several matches.
                if (!g.activeInHierarchy) continue;
                Component c = g.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }

        /// <summary>Every live component of type T, in the order they went live.</summary>
        internal static void ForEach<T>(Action<T> act) where T : Component
        {
            for (int i = 0; i < live.Count; i++)
            {
                if (live[i] is T c && c.isLive) act(c);
            }
        }

        static void RunStarts()
        {
            ForEach<MonoBehaviour>(mb =>
            {
                if (mb.startCalled) return;
                mb.startCalled = true;
                if (Call(mb, "Start") is IEnumerator e) StartCoroutine(mb, e, "Start");
            });
        }

        /// <summary>FixedUpdate (0), Update (1) or LateUpdate (2) on every started live script.</summary>
        static void CallAll(int which)
        {
            ForEach<MonoBehaviour>(mb =>
            {
                if (!mb.startCalled) return;
                if (!loopMethods.TryGetValue(mb.GetType(), out MethodInfo[] ms))
                {
                    ms = loopNames.Select(n => FindMethod(mb.GetType(), n, false)).ToArray();
                    // A FixedUpdate, Update or LateUpdate that takes parameters is dropped here
                    // with nothing logged; the engine reports it as a script error.
                    loopMethods[mb.GetType()] = ms = ms.Select(m => m?.GetParameters().Length == 0 ? m : null).ToArray();
                }
                if (ms[which] != null) Invoke(mb, ms[which], null);
            });
        }

        // ---- reflection ----

        /// <summary>The most derived method of that name with at most one parameter (one preferred when an argument is given).</summary>
        internal static MethodInfo FindMethod(Type type, string name, bool withArg)
        {
            if (methods.TryGetValue((type, name, withArg), out MethodInfo found)) return found;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo[] ms = t.GetMethods(flags).Where(m => m.Name == name && m.GetParameters().Length <= 1).ToArray();
                found = ms.FirstOrDefault(m => m.GetParameters().Length == (withArg ? 1 : 0)) ?? ms.FirstOrDefault();
            }
            return methods[(type, name, withArg)] = found;
        }

        /// <summary>Calls the method; an exception is logged (Debug.LogError) and the loop goes on, as in the engine.</summary>
        internal static object Invoke(object target, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
                return null;
            }
        }

        internal static object Call(MonoBehaviour mb, string name)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, false);
            return m == null ? null : Invoke(mb, m, m.GetParameters().Length == 0 ? null : new object[] { null });
        }

        /// <summary>SendMessage: every script on an active object with a method of that name, enabled or not;
        /// argFor gives the argument for the method's parameter type.</summary>
        internal static void Send(GameObject g, string name, bool hasArg, Func<Type, object> argFor, SendMessageOptions options)
        {
            int receivers = 0;
            if (g.activeInHierarchy)
            {
                foreach (Component c in g.components.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || c.isDestroyed) continue;
                    MethodInfo m = FindMethod(mb.GetType(), name, hasArg);
                    if (m == null) continue;
                    receivers++;
                    ParameterInfo[] ps = m.GetParameters();
                    Invoke(mb, m, ps.Length == 0 ? null : new[] { Convert(argFor(ps[0].ParameterType), ps[0].ParameterType) });
                }
            }
            if (receivers == 0 && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + name + " has no receiver on " + g.name + "!");
            }
        }

        static object Convert(object v, Type t)
        {
            if (v == null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (!t.IsInstanceOfType(v) && t.IsPrimitive && v is IConvertible) return System.Convert.ChangeType(v, t);
            return v;
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { owner = owner, method = method, root = routine, lastFrame = Time.frameCount };
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(Predicate<Coroutine> which)
        {
            foreach (Coroutine co in coroutines)
            {
                if (which(co)) co.done = true;
            }
        }

        static void RunCoroutines()
        {
            for (int i = 0; i < coroutines.Count; i++)
            {
                Coroutine co = coroutines[i];
                if (co.done || co.lastFrame == Time.frameCount || (co.waitFor != null && !co.waitFor.done) || Time.now + 1e-6 < co.resumeAt)
                {
                    continue;
                }
                co.lastFrame = Time.frameCount;
                Step(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        /// <summary>Runs the coroutine to its next yield: null waits a frame, WaitForSeconds scaled seconds,
        /// a Coroutine its end; a yielded IEnumerator runs nested at once.</summary>
        static void Step(Coroutine co)
        {
            while (co.stack.Count > 0 && !co.done)
            {
                IEnumerator e = co.stack.Peek();
                bool more;
                try
                {
                    more = e.MoveNext();
                }
                catch (Exception ex)
                {
                    Debug.LogError(ex);
                    co.done = true;
                    return;
                }
                if (!more)
                {
                    co.stack.Pop();
                    continue;
                }
                co.waitFor = null;
                co.resumeAt = 0;
                // Only these three kinds change the wait; any other yielded value, such as the
                // engine's WaitForEndOfFrame or WaitForFixedUpdate, just waits one frame here and
                // resumes after Update.
                switch (e.Current)
                {
                    case IEnumerator nested: co.stack.Push(nested); continue;
                    case WaitForSeconds w: co.resumeAt = Time.now + w.seconds; break;
                    case Coroutine other: co.waitFor = other; break;
                }
                return;
            }
            co.done = true;
        }
    }

    /// <summary>Instantiate: copies an object tree with its components. Component fields (public and private, base classes
    /// included; not readonly or [NonSerialized] ones) are copied; references to objects or components inside the tree, also
    /// in arrays and lists, point at the clone's counterparts. Other collections and delegates keep the clone's own
    /// initial values. Active clones wake (Awake, OnEnable) once the whole tree is built.</summary>
    static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, Tuple<Vector3, Quaternion> at)
        {
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                Object copy = original.ShallowCopy();
                copy.objName = original.objName + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            var pairs = new List<(Component, Component)>();
            GameObject root = Tree(src, map, pairs);
            root.objName = src.objName + "(Clone)";
            foreach (var (from, to) in pairs)
            {
                CopyFields(from, to, map);
            }
            // When a parent is given, the position and rotation passed in are not used, whereas
            // the engine's Instantiate with position, rotation and parent places the clone at that
            // world position and rotation.
            if (parent != null)
            {
                root.transform.parentT = parent;
                parent.children.Add(root.transform);
            }
            else
            {
                root.transform.position = at?.Item1 ?? src.transform.position;
                root.transform.rotation = at?.Item2 ?? src.transform.rotation;
            }
            if (Engine.sceneStarted)
            {
                foreach (GameObject g in Engine.Subtree(root).ToArray())
                {
                    foreach (Component c in g.components.ToArray())
                    {
                        if (!c.isDestroyed && g.activeInHierarchy) Engine.Wake(c);
                    }
                }
            }
            return map[original];
        }

        static GameObject Tree(GameObject src, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            GameObject g = new GameObject(src.objName) { tag = src.tag, layer = src.layer };
            g.activeSelfFlag = src.activeSelfFlag;
            if (src.transform is RectTransform) g.MakeRect();
            g.transform.CopyLocal(src.transform);
            map[src] = g;
            map[src.transform] = g.transform;
            foreach (Component c in src.components)
            {
                if (c is Transform) continue;
                Component d = (Component)Activator.CreateInstance(c.GetType(), true);
                d.gameObject = g;
                g.components.Add(d);
                map[c] = d;
                pairs.Add((c, d));
            }
            foreach (Transform child in src.transform.children)
            {
                Transform t = Tree(child.gameObject, map, pairs).transform;
                t.parentT = g.transform;
                g.transform.children.Add(t);
            }
            return g;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(flags))
                {
                    // Private fields are copied even without [SerializeField], where the engine's
                    // Instantiate leaves them at the clone's own initial values.
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute))) f.SetValue(to, Remap(f.GetValue(from), f.GetValue(to), map));
                }
            }
            if (from is Behaviour b) ((Behaviour)to).enabledFlag = b.enabledFlag;
        }

        static object Remap(object v, object fresh, Dictionary<Object, Object> map)
        {
            object One(object e) => e is Object o && map.TryGetValue(o, out Object m) ? m : e;
            switch (v)
            {
                case Object o: return One(o);
                case Array a:
                    Array arr = (Array)a.Clone();
                    for (int i = 0; i < arr.Length; i++) arr.SetValue(One(arr.GetValue(i)), i);
                    return arr;
                case IList list when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    IList copy = (IList)Activator.CreateInstance(v.GetType());
                    foreach (object e in list) copy.Add(One(e));
                    return copy;
                case IEnumerable _ when !(v is string):
                case Delegate _:
                    return fresh;
                // Anything else is kept by reference: a cloned Button shares the original's
                // onClick UnityEvent, so a listener added to one fires for both, and a plain
                // serializable class is shared too, while the engine gives the clone its own copy
                // of such serialized members.
                default: return v;
            }
        }
    }
}
