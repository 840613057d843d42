// Stand-in for the Unity engine's player loop: lifecycle messages, frames on simulated time, coroutines, Invoke timers, destroys.
// The host (example/ and the tests) drives it: Boot a first scene, then run frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>
        /// Each frame moves simulated time forward by this fixed step of about 33 ms, whatever real
        /// time has passed. In Unity, Time.deltaTime follows the measured frame time instead.
        /// </summary>
        public const float FrameStep = 1f / 30f;

        /// <summary>Raised once per frame after the Updates, Invokes and coroutines (tweens and animations tick here).</summary>
        public static event Action OnUpdate;

        internal static bool s_Loading;
        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<Behaviour> s_StartQueue = new List<Behaviour>();
        static readonly List<CoroutineState> s_Coroutines = new List<CoroutineState>();
        static readonly List<InvokeState> s_Invokes = new List<InvokeState>();
        static readonly List<KeyValuePair<Object, float>> s_DestroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();
        public static bool QuitRequested { get; internal set; }

        public static void Boot(string firstScene)
        {
            QuitRequested = false;
            Application.isPlaying = true;
            SceneManager.LoadNow(firstScene);
        }

        /// <summary>Runs one frame of the player loop.</summary>
        public static void Frame()
        {
            WWW.PaceFrame(FrameStep);
            // The host's commands run between frames, as a tap's handler runs inside a frame on a device: what they destroyed
            // goes at the end of that frame, so before the next frame's Starts (Unity starts nothing destroyed in its frame).
            RunDestroys();
            Time.Advance(FrameStep);
            SceneManager.RunPending();
            RunStarts();
            // Each frame sends only Update and LateUpdate. There is no FixedUpdate step here,
            // unlike Unity, which sends FixedUpdate on its own fixed timestep.
            foreach (Behaviour b in LiveBehaviours()) if (b.m_Started && b.isActiveAndEnabled && !b.m_Destroyed) Send(b, "Update");
            RunInvokes();
            RunCoroutines(false);
            OnUpdate?.Invoke();
            foreach (Behaviour b in LiveBehaviours()) if (b.m_Started && b.isActiveAndEnabled && !b.m_Destroyed) Send(b, "LateUpdate");
            RunCoroutines(true);
            RunDestroys();
            Input.EndFrame();
        }

        /// <summary>Runs frames until the given simulated time has passed or the game quits.</summary>
        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameStep));
            for (int i = 0; i < frames && !QuitRequested; i++) Frame();
        }

        // Going to the background also loses focus, as on a device: focus(false) then pause(true); back: pause(false) then focus(true).
        public static void SendPause(bool paused)
        {
            if (paused) SendFocus(false);
            foreach (Behaviour b in LiveBehaviours()) if (b.isActiveAndEnabled) Send(b, "OnApplicationPause", paused);
            if (!paused) SendFocus(true);
        }
        public static void SendFocus(bool focus) { foreach (Behaviour b in LiveBehaviours()) if (b.isActiveAndEnabled) Send(b, "OnApplicationFocus", focus); }

        /// <summary>Ends the run as the application's quit does: OnApplicationQuit, then every object is destroyed.</summary>
        public static void Shutdown()
        {
            foreach (Behaviour b in LiveBehaviours()) Send(b, "OnApplicationQuit");
            foreach (GameObject go in s_Objects.Where(g => g.transform.parent == null).ToArray()) DestroyNow(go);
            s_Objects.Clear(); s_StartQueue.Clear(); s_Coroutines.Clear(); s_Invokes.Clear(); s_DestroyQueue.Clear();
            Application.isPlaying = false;
        }

        internal static IEnumerable<GameObject> LiveObjects() { return s_Objects.Where(g => !g.m_Destroyed).ToArray(); }
        static IEnumerable<Behaviour> LiveBehaviours()
        {
            var list = new List<Behaviour>();
            foreach (GameObject go in s_Objects.ToArray())
                if (!go.m_Destroyed) foreach (Component c in go.m_Components) if (c is Behaviour b) list.Add(b);
            return list;
        }
        internal static void Register(GameObject go) { s_Objects.Add(go); }

        // ---- messages ----
        static MethodInfo FindMethod(Type type, string name, int args)
        {
            string key = type.FullName + ":" + name + ":" + args;
            if (s_Methods.TryGetValue(key, out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
            return s_Methods[key] = m;
        }

        internal static void Send(Component c, string message, object arg = null)
        {
            MethodInfo m = FindMethod(c.GetType(), message, arg == null ? 0 : 1);
            if (m == null) return;
            try
            {
                object r = m.Invoke(c, arg == null ? null : new[] { arg });
                // Any message method that returns IEnumerator is run as a coroutine here, Awake
                // and Update included. Unity accepts a coroutine only for some messages, such as
                // Start.
                if (r is IEnumerator e && c is MonoBehaviour mb) StartCoroutine(mb, e, message);
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
        }

        /// <summary>Calls a method by name, as Invoke and StartCoroutine(string) do.</summary>
        internal static object Call(MonoBehaviour mb, string name, object arg, bool returnResult = false)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, arg == null ? 0 : 1) ?? FindMethod(mb.GetType(), name, 0);
            if (m == null) { Debug.LogError("Trying to call method " + mb.GetType().Name + "." + name + " that does not exist."); return null; }
            try { return m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); return null; }
        }

        // ---- lifecycle ----
        internal static void ComponentAdded(Component c)
        {
            if (!s_Loading && c is Behaviour b && c.m_GameObject.activeInHierarchy) Activate(b);
        }

        static void Activate(Behaviour b)
        {
            if (!b.m_Awoken) { b.m_Awoken = true; Send(b, "Awake"); }
            if (b.m_Destroyed || !b.isActiveAndEnabled || b.m_OnEnableCalled) return;
            b.m_OnEnableCalled = true;
            Send(b, "OnEnable");
            if (!b.m_Started && !s_StartQueue.Contains(b)) s_StartQueue.Add(b);
        }

        static void Deactivate(Behaviour b)
        {
            if (!b.m_OnEnableCalled) return;
            b.m_OnEnableCalled = false;
            Send(b, "OnDisable");
        }

        internal static void EnabledChanged(Behaviour b, bool enabled)
        {
            if (enabled) Activate(b); else Deactivate(b);
        }

        internal static void HierarchyActiveChanged(GameObject go, bool active)
        {
            if (go.m_IsAsset || s_Loading) return;
            if (active) ActivateTree(go); else DeactivateTree(go, true);
        }

        internal static void ActivateTree(GameObject go)
        {
            if (go.m_Destroyed || !go.activeInHierarchy) return;
            foreach (Component c in go.m_Components.ToArray()) if (c is Behaviour b && !c.m_Destroyed && go.activeInHierarchy) Activate(b);
            foreach (Transform ch in go.transform.m_Children.ToArray()) ActivateTree(ch.m_GameObject);
        }

        static void DeactivateTree(GameObject go, bool root = false)
        {
            if (!root && !go.m_ActiveSelf) return; // the root's own SetActive(false) has already cleared its flag
            StopCoroutines(go);
            foreach (Component c in go.m_Components.ToArray()) if (c is Behaviour b) Deactivate(b);
            foreach (Transform ch in go.transform.m_Children.ToArray()) DeactivateTree(ch.m_GameObject);
        }

        static void RunStarts()
        {
            for (int pass = 0; pass < 10 && s_StartQueue.Count > 0; pass++)
            {
                Behaviour[] batch = s_StartQueue.ToArray();
                s_StartQueue.Clear();
                foreach (Behaviour b in batch)
                {
                    if (b.m_Destroyed || b.m_Started || !b.isActiveAndEnabled) continue;
                    b.m_Started = true;
                    Send(b, "Start");
                }
            }
        }

        // ---- destroy ----
        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (s_DestroyQueue.Any(p => ReferenceEquals(p.Key, obj))) return;
            s_DestroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        static void RunDestroys()
        {
            foreach (var p in s_DestroyQueue.ToArray())
            {
                if (p.Value > Time.time + 1e-4f) continue;
                s_DestroyQueue.Remove(p);
                if (!p.Key.m_Destroyed) DestroyNow(p.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed) return;
            if (obj is GameObject go)
            {
                go.transform.m_Parent?.m_Children.Remove(go.transform);
                go.transform.m_Parent = null;
                DestroyTree(go);
            }
            else if (obj is Transform t) DestroyNow(t.m_GameObject);
            else if (obj is Component c)
            {
                if (c is Behaviour b) { Deactivate(b); if (b.m_Awoken) Send(b, "OnDestroy"); }
                if (c is MonoBehaviour mb) { StopCoroutines(mb, x => true); CancelInvoke(mb, null); }
                c.m_GameObject?.m_Components.Remove(c);
                c.m_Destroyed = true;
            }
            else obj.m_Destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            bool wasActive = go.activeInHierarchy;
            if (wasActive) StopCoroutines(go);
            foreach (Component c in go.m_Components.ToArray())
                if (c is Behaviour b) { if (wasActive) Deactivate(b); if (b.m_Awoken) Send(b, "OnDestroy"); }
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c is MonoBehaviour mb) CancelInvoke(mb, null);
                c.m_Destroyed = true;
            }
            foreach (Transform ch in go.transform.m_Children.ToArray()) DestroyTree(ch.m_GameObject);
            go.m_Destroyed = true;
            s_Objects.Remove(go);
        }

        // ---- coroutines ----
        internal class CoroutineState
        {
            public MonoBehaviour Owner;
            public IEnumerator Root;
            public string MethodName;
            public Coroutine Handle;
            public readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
            public object Wait;
            public float ResumeTime;
            public int FrameYielded;
            public bool Done;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (owner.m_Destroyed || owner.m_GameObject == null || !owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var s = new CoroutineState { Owner = owner, Root = routine, MethodName = methodName };
            s.Handle = new Coroutine(s);
            s.Stack.Push(routine);
            s_Coroutines.Add(s);
            Advance(s);
            return s.Handle;
        }

        static void Advance(CoroutineState s)
        {
            while (!s.Done)
            {
                IEnumerator top = s.Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); Finish(s); return; }
                if (s.Done) return;
                if (!moved)
                {
                    s.Stack.Pop();
                    if (s.Stack.Count == 0) { Finish(s); return; }
                    continue;
                }
                object cur = top.Current;
                if (cur is IEnumerator nested && !(cur is CustomYieldInstruction)) { s.Stack.Push(nested); continue; }
                s.Wait = cur;
                s.FrameYielded = Time.frameCount;
                if (cur is WaitForSeconds ws) s.ResumeTime = Time.time + ws.m_Seconds;
                return;
            }
        }

        static void Finish(CoroutineState s) { s.Done = true; s_Coroutines.Remove(s); }

        static bool Ready(CoroutineState s, bool endOfFrame)
        {
            object w = s.Wait;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame || Time.frameCount <= s.FrameYielded) return false;
            switch (w)
            {
                case WaitForSeconds _: return Time.time + 1e-4f >= s.ResumeTime;
                case Coroutine c: return c.m_State == null || c.m_State.Done;
                case AsyncOperation op: return op.isDone;
                case CustomYieldInstruction cy: return !cy.keepWaiting;
                default: return true;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (CoroutineState s in s_Coroutines.ToArray())
            {
                if (s.Done) continue;
                if (s.Owner.m_Destroyed) { Finish(s); continue; }
                if (Ready(s, endOfFrame)) Advance(s);
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<CoroutineState, bool> which)
        {
            foreach (CoroutineState s in s_Coroutines.ToArray()) if (s.Owner == (object)owner && which(s)) Finish(s);
        }
        static void StopCoroutines(GameObject go)
        {
            foreach (CoroutineState s in s_Coroutines.ToArray()) if (s.Owner.m_GameObject == go) Finish(s);
        }

        // ---- Invoke ----
        class InvokeState { public MonoBehaviour Owner; public string Method; public float Next; public float Repeat; }

        internal static void AddInvoke(MonoBehaviour mb, string method, float delay, float repeat)
        {
            s_Invokes.Add(new InvokeState { Owner = mb, Method = method, Next = Time.time + delay, Repeat = repeat });
        }
        internal static void CancelInvoke(MonoBehaviour mb, string method)
        {
            s_Invokes.RemoveAll(i => i.Owner == (object)mb && (method == null || i.Method == method));
        }
        static void RunInvokes()
        {
            foreach (InvokeState i in s_Invokes.ToArray())
            {
                if (!s_Invokes.Contains(i)) continue;
                if (i.Owner.m_Destroyed) { s_Invokes.Remove(i); continue; }
                if (Time.time + 1e-4f < i.Next) continue;
                if (i.Repeat > 0f) i.Next += i.Repeat; else s_Invokes.Remove(i);
                Call(i.Owner, i.Method, null);
            }
        }
    }
}
