/*
 * Stand-in for Unity (the engine's player loop and scene loading): the host's side of the stand-in engine. It keeps
 * the scene's objects, runs Awake/OnEnable/Start/FixedUpdate/Update/LateUpdate, coroutines, end-of-frame Destroy and
 * scene loads through builders that the host registers (Unity scenes are assets, so the host builds them in code).
 * Plain: one global state, no renderer. Only what src/ and the host (the example and the tests) call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        /// <summary>Seconds of game time that one Tick plays.</summary>
        public static float frameTime = 1f / 30f;
        /// <summary>Exceptions thrown by the game's code; each is also logged, and the frame goes on as in Unity.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<Behaviour> behaviours = new List<Behaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
        static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static int building;
        static string pendingScene;
        static float frameClock, fixedClock;

        public static void Reset()
        {
            foreach (var go in roots.ToArray()) DestroyNow(go);
            roots.Clear();
            behaviours.Clear();
            coroutines.Clear();
            pendingDestroys.Clear();
            scenes.Clear();
            Errors.Clear();
            pendingScene = null;
            building = 0;
            frameClock = fixedClock = 0f;
            Time.Reset();
            PlayerPrefs.Reset();
            Input.Reset();
            Application.Reset();
            Physics.Reset();
            AudioListener.volume = 1f;
            Social.Active = null;
            GooglePlayGames.PlayGamesPlatform.Reset();
            GoogleMobileAds.Api.InterstitialAd.Reset();
            ChartboostSDK.Chartboost.Reset();
        }

        public static void RegisterScene(string name, Action build)
        {
            scenes.Add(new KeyValuePair<string, Action>(name, build));
        }
        internal static string SceneName(int index) { return scenes[index].Key; }
        internal static int SceneIndex(string name) { return scenes.FindIndex(s => s.Key == name); }

        /// <summary>Runs build with Awake/OnEnable held back until it returns, then wakes what it made.</summary>
        public static void Build(Action build)
        {
            building++;
            try { build(); }
            finally { building--; }
            if (building == 0)
            {
                foreach (var go in roots.ToArray()) Refresh(go);
                // A copy that destroys itself in Awake is gone before the scene's first frame, as in Unity.
                DestroyDue();
            }
        }

        public static void LoadFirstScene(string name)
        {
            LoadScene(name);
        }

        public static GameObject Prefab(string name)
        {
            return new GameObject(name, false) { isPrefab = true };
        }

        public static void Tick(int frames = 1)
        {
            for (int i = 0; i < frames; i++) Frame();
        }
        public static void Run(float seconds)
        {
            float end = frameClock + seconds;
            while (frameClock < end - 1e-5f) Frame();
        }
        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            float end = frameClock + maxSeconds;
            while (!condition())
            {
                if (frameClock >= end) return false;
                Frame();
            }
            return true;
        }

        #region Loop
        static void Frame()
        {
            float dt = frameTime * Time.timeScale;
            frameClock += dt;
            RunStarts();
            while (fixedClock + Time.fixedDeltaTime <= frameClock + 1e-6f && Time.timeScale > 0f)
            {
                fixedClock += Time.fixedDeltaTime;
                Time.time = fixedClock;
                Time.deltaTime = Time.fixedDeltaTime;
                RunStarts();
                CallAll("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
            }
            Time.time = frameClock;
            Time.deltaTime = dt;
            RunStarts();
            CallAll("Update");
            Animation.UpdateAll(dt);
            Animator.UpdateAll();
            RunCoroutines();
            CallAll("LateUpdate");
            EndOfFrame();
            Time.frameCount++;
        }

        static void RunStarts()
        {
            foreach (var b in behaviours.ToArray())
            {
                if (b.started || !b.enabledState || b.destroyed) continue;
                b.started = true;
                var m = Method(b.GetType(), "Start", 0);
                if (m == null) continue;
                if (typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
                {
                    var e = (IEnumerator)Invoke(b, m, null);
                    if (e != null) StartCoroutine((MonoBehaviour)b, e);
                }
                else Invoke(b, m, null);
            }
        }

        static void CallAll(string name)
        {
            foreach (var b in behaviours.ToArray())
            {
                if (!b.started || !b.enabledState || b.destroyed) continue;
                var m = Method(b.GetType(), name, 0);
                if (m != null) Invoke(b, m, null);
            }
        }

        static void DestroyDue()
        {
            var due = pendingDestroys.Where(p => p.Value <= Time.time + 1e-5f).ToList();
            foreach (var p in due)
            {
                pendingDestroys.Remove(p);
                if (p.Key) DestroyNow(p.Key);
            }
        }

        static void EndOfFrame()
        {
            DestroyDue();
            if (pendingScene != null)
            {
                var name = pendingScene;
                pendingScene = null;
                LoadScene(name);
            }
        }

        static void LoadScene(string name)
        {
            int index = SceneIndex(name);
            if (index < 0)
            {
                Debug.LogError(string.Format("Level '{0}' couldn't be loaded because it is not registered", name));
                return;
            }
            foreach (var go in roots.ToArray())
                if (!go.keep) DestroyNow(go);
            Application.loadedLevel = index;
            Application.loadedLevelName = name;
            Build(scenes[index].Value);
        }

        internal static void RequestLoad(string name) { pendingScene = name; }
        #endregion

        #region Objects
        internal static void AddRoot(GameObject go)
        {
            if (!go.isPrefab && !roots.Contains(go)) roots.Add(go);
        }
        internal static void RemoveRoot(GameObject go) { roots.Remove(go); }

        internal static IEnumerable<GameObject> AllSceneObjects()
        {
            foreach (var r in roots.ToArray())
                foreach (var g in r.transform.SelfAndDescendants())
                    yield return g;
        }

        /// <summary>Brings each behaviour of the hierarchy in line with its object's activity: Awake, OnEnable.</summary>
        internal static void Refresh(GameObject go)
        {
            if (building > 0 || go.destroyed) return;
            foreach (var g in go.transform.SelfAndDescendants().ToArray())
            {
                bool active = g.activeInHierarchy;
                if (!active) StopObjectCoroutines(g);
                foreach (var c in g.components.ToArray())
                {
                    var b = c as Behaviour;
                    if (b == null || b.destroyed) continue;
                    if (active && !b.awoken)
                    {
                        b.awoken = true;
                        behaviours.Add(b);
                        var m = Method(b.GetType(), "Awake", 0);
                        if (m != null) Invoke(b, m, null);
                        if (b.destroyed || g.destroyed) continue;
                    }
                    // When run is false the behaviour is only marked off below, and no OnDisable
                    // is called. Unity calls OnDisable when a script is disabled or its object is
                    // deactivated.
                    bool run = g.activeInHierarchy && b.enabledValue && b.awoken;
                    if (run && !b.enabledState)
                    {
                        b.enabledState = true;
                        var m = Method(b.GetType(), "OnEnable", 0);
                        if (m != null) Invoke(b, m, null);
                    }
                    else if (!run) b.enabledState = false;
                }
            }
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            var go = obj as GameObject;
            if (go != null)
            {
                foreach (var g in go.transform.SelfAndDescendants().Reverse().ToArray())
                    foreach (var c in g.components.ToArray()) DestroyComponent(c);
                foreach (var g in go.transform.SelfAndDescendants().ToArray()) g.destroyed = true;
                var p = go.transform.parent;
                if (p != null) p.children.Remove(go.transform);
                roots.Remove(go);
                return;
            }
            var comp = obj as Component;
            if (comp != null)
            {
                DestroyComponent(comp);
                comp.gameObject.components.Remove(comp);
                return;
            }
            obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            var b = c as Behaviour;
            if (b != null)
            {
                // No OnDisable is sent before OnDestroy here. Unity calls OnDisable first on an
                // enabled script that is being destroyed.
                b.enabledState = false;
                if (b.awoken)
                {
                    var m = Method(b.GetType(), "OnDestroy", 0);
                    if (m != null) Invoke(b, m, null);
                }
                behaviours.Remove(b);
                if (b is MonoBehaviour) StopCoroutines((MonoBehaviour)b);
            }
            c.destroyed = true;
        }

        /// <summary>Instantiate: copies the whole hierarchy and its components, then wakes the copy.</summary>
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            var srcGo = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var copy = CopyObject(srcGo, null, map);
            copy.name = srcGo.name + "(Clone)";
            Func<object, object> remap = v =>
            {
                var o = v as Object;
                Object m;
                return o != null && map.TryGetValue(o, out m) ? m : v;
            };
            foreach (var pair in map.ToArray())
            {
                var src = pair.Key as Component;
                if (src == null || src is Transform) continue;
                var dst = (Component)pair.Value;
                if (src.GetType().Assembly == typeof(EngineHost).Assembly) dst.CopyFrom(src, remap);
                else CopyFields(src, dst, remap);
                var b = src as Behaviour;
                if (b != null) ((Behaviour)dst).enabledValue = b.enabledValue;
            }
            AddRoot(copy);
            if (position.HasValue) copy.transform.position = position.Value;
            else copy.transform.position = srcGo.transform.position;
            copy.transform.rotation = rotation ?? srcGo.transform.rotation;
            Refresh(copy);
            return original is GameObject ? copy : map[original];
        }

        static GameObject CopyObject(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var dst = new GameObject(src.name, false);
            dst.layer = src.layer;
            dst.tag = src.tag;
            dst.activeSelfValue = src.activeSelfValue;
            map[src] = dst;
            map[src.transform] = dst.transform;
            dst.transform.localPosition = src.transform.localPosition;
            dst.transform.localRotation = src.transform.localRotation;
            dst.transform.localScale = src.transform.localScale;
            if (parent != null) dst.transform.AttachUnder(parent);
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.gameObjectRef = dst;
                dst.components.Add(n);
                map[c] = n;
            }
            foreach (var child in src.transform.children.ToArray()) CopyObject(child.gameObject, dst.transform, map);
            return dst;
        }

        /// <summary>Unity's rule for scripts: public and [SerializeField] fields are copied, the rest start fresh.</summary>
        static void CopyFields(Component src, Component dst, Func<object, object> map)
        {
            for (var t = src.GetType(); t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (f.GetCustomAttribute<NonSerializedAttribute>() != null) continue;
                    // Every public or [SerializeField] field is copied whatever its type, and
                    // reference values are shared rather than duplicated. Unity copies only the
                    // types it can serialize, gives the copy its own instances of serializable
                    // classes and lists, and leaves fields such as a Dictionary at their defaults.
                    f.SetValue(dst, MapValue(f.GetValue(src), map));
                }
            }
        }

        internal static object MapValue(object v, Func<object, object> map)
        {
            var arr = v as Array;
            // Only arrays of Object are remapped to the copy's own objects, so a List of Object
            // keeps pointing at the original's. Unity's Instantiate remaps references inside lists
            // as well.
            if (arr != null && typeof(Object).IsAssignableFrom(arr.GetType().GetElementType()))
            {
                var n = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) n.SetValue(map(arr.GetValue(i)), i);
                return n;
            }
            return map(v);
        }
        #endregion

        #region Messages
        internal static MethodInfo Method(Type type, string name, int args)
        {
            string key = type.FullName + "." + name + "/" + args;
            MethodInfo m;
            if (methods.TryGetValue(key, out m)) return m;
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
                if (m != null) break;
            }
            methods[key] = m;
            return m;
        }

        internal static bool Call(MonoBehaviour b, string name, object arg)
        {
            var m = Method(b.GetType(), name, 1) ?? Method(b.GetType(), name, 0);
            if (m == null) return false;
            Invoke(b, m, m.GetParameters().Length == 1 ? new[] { arg } : null);
            return true;
        }

        /// <summary>Sends a trigger message to the scripts of an active object, as the physics step does.</summary>
        internal static void SendTrigger(GameObject go, string name, Collider other)
        {
            if (go.destroyed || !go.activeInHierarchy) return;
            foreach (var c in go.components.ToArray())
            {
                var b = c as MonoBehaviour;
                // Disabled scripts are skipped here. Unity still sends trigger messages to the
                // disabled scripts of an active object.
                if (b == null || !b.enabledState || b.destroyed) continue;
                var m = Method(b.GetType(), name, 1);
                if (m != null) Invoke(b, m, new object[] { other });
            }
        }

        static object Invoke(object target, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Errors.Add(e.InnerException);
                Debug.LogError(e.InnerException.ToString());
                return null;
            }
        }
        #endregion

        #region Coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, routine = routine, startFrame = Time.frameCount };
            coroutines.Add(co);
            Step(co);
            return co;
        }

        static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var co in coroutines.Where(c => c.owner == (object)owner).ToArray())
            {
                co.done = true;
                coroutines.Remove(co);
            }
        }

        static void StopObjectCoroutines(GameObject go)
        {
            foreach (var co in coroutines.Where(c => c.owner.gameObjectRef == go).ToArray())
            {
                co.done = true;
                coroutines.Remove(co);
            }
        }

        static void RunCoroutines()
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done || co.startFrame == Time.frameCount) continue;
                if (Time.time + 1e-5f < co.waitUntil) continue;
                Step(co);
            }
        }

        static void Step(Coroutine co)
        {
            co.waitUntil = 0f;
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception ex)
            {
                Errors.Add(ex);
                Debug.LogError(ex.ToString());
                more = false;
            }
            if (more)
            {
                // Only WaitForSeconds delays a coroutine. Any other yielded value, a nested
                // IEnumerator or Coroutine included, resumes it on the next frame. Unity runs a
                // yielded IEnumerator as a coroutine of its own and waits for it to finish.
                var wait = co.routine.Current as WaitForSeconds;
                if (wait != null) co.waitUntil = Time.time + wait.seconds;
                co.startFrame = Time.frameCount;
                return;
            }
            co.done = true;
            coroutines.Remove(co);
        }
        #endregion
    }
}
