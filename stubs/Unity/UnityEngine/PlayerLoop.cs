// Stand-in for Unity's player loop: messages, Start, Update, tweens, Invoke, coroutines, LateUpdate, OnGUI,
// end of frame and deferred Destroy, one frame per host step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class PlayerLoop
    {
        private class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float due;
        }

        private class PendingDestroy
        {
            public Object target;
            public float due;
        }

        internal static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        private static readonly List<Invocation> s_invocations = new List<Invocation>();
        private static readonly List<PendingDestroy> s_destroys = new List<PendingDestroy>();
        private static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();

        internal static event Action<float, float> TweenPhase;
        internal static event Action GUIPhase;



        internal static MethodInfo Find(Type type, string name, int args = 0)
        {
            MethodInfo m;
            if (s_methods.TryGetValue((type, name + args), out m)) return m;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
            {
                foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (mi.Name == name && mi.GetParameters().Length == args && !mi.IsAbstract) { m = mi; break; }
                }
            }
            s_methods[(type, name + args)] = m;
            return m;
        }

        internal static object Send(MonoBehaviour mb, string name, params object[] args)
        {
            MethodInfo m = Find(mb.GetType(), name, args.Length);
            if (m == null) return null;
            try
            {
                return m.Invoke(mb, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
                return null;
            }
        }

        internal static void Register(MonoBehaviour mb) { s_behaviours.Add(mb); }

        internal static void Awaken(MonoBehaviour mb)
        {
            if (!mb.m_awoken)
            {
                mb.m_awoken = true;
                Send(mb, "Awake");
            }
            if (mb.enabled && !mb.m_destroyed && mb.gameObject.activeInHierarchy) Send(mb, "OnEnable");
        }

        // Activation runs Awake (once) and OnEnable; deactivation runs OnDisable and stops coroutines.
        internal static void ActivationChanged(GameObject root, bool active)
        {
            List<GameObject> list = new List<GameObject>();
            Collect(root, true, list);
            foreach (GameObject go in list)
            {
                foreach (Component c in go.m_components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb == null || mb.m_destroyed) continue;
                    if (active)
                    {
                        Awaken(mb);
                    }
                    else
                    {
                        if (mb.m_awoken && mb.enabled) Send(mb, "OnDisable");
                        StopCoroutines(mb);
                    }
                }
            }
        }

        private static void Collect(GameObject go, bool root, List<GameObject> list)
        {
            if (!root && !go.m_activeSelf) return;
            list.Add(go);
            foreach (Transform child in go.m_transform.m_children.ToArray()) Collect(child.gameObject, false, list);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine(owner, routine);
            s_coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in s_coroutines)
            {
                if (co.m_owner == (object)owner) co.m_done = true;
            }
        }

        // Runs the coroutine to its next yield; a nested enumerator runs inside it until it ends.
        private static void Advance(Coroutine co)
        {
            while (co.m_stack.Count > 0 && !co.m_done)
            {
                IEnumerator top = co.m_stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                    co.m_done = true;
                    break;
                }
                if (co.m_done) break;
                if (!more)
                {
                    co.m_stack.Pop();
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    co.m_stack.Push(nested);
                    continue;
                }
                co.m_wait = y;
                co.m_yieldFrame = Time.s_frameCount;
                if (y is WaitForSeconds w) co.m_resumeAt = Time.s_time + w.m_seconds;
                return;
            }
            co.m_done = true;
        }

        private static bool Ready(Coroutine co, bool endOfFrame)
        {
            if (co.m_done || co.m_owner.m_destroyed) return false;
            if (co.m_wait is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame || co.m_yieldFrame >= Time.s_frameCount) return false;
            if (co.m_wait is WaitForSeconds) return Time.s_time >= co.m_resumeAt;
            if (co.m_wait is Coroutine other) return other.m_done;
            return true;
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in s_coroutines.ToArray())
            {
                if (Ready(co, endOfFrame)) Advance(co);
            }
            s_coroutines.RemoveAll(c => c.m_done || c.m_owner.m_destroyed);
        }

        internal static void Invoke(MonoBehaviour owner, string method, float time)
        {
            s_invocations.Add(new Invocation { owner = owner, method = method, due = Time.s_time + time });
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return s_invocations.Exists(i => i.owner == (object)owner && i.method == method);
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            s_invocations.RemoveAll(i => i.owner == (object)owner && i.method == method);
        }

        private static void RunInvocations()
        {
            foreach (Invocation inv in s_invocations.ToArray())
            {
                if (inv.due > Time.s_time || !s_invocations.Contains(inv)) continue;
                s_invocations.Remove(inv);
                if (!inv.owner.m_destroyed) Send(inv.owner, inv.method);
            }
        }

        internal static void QueueDestroy(Object target, float delay)
        {
            s_destroys.Add(new PendingDestroy { target = target, due = Time.s_time + delay });
        }

        private static void RunDestroys()
        {
            while (true)
            {
                PendingDestroy next = s_destroys.Find(d => d.due <= Time.s_time);
                if (next == null) break;
                s_destroys.Remove(next);
                DestroyNow(next.target);
            }
        }

        internal static void DestroyNow(Object target)
        {
            if (target.m_destroyed) return;
            GameObject go = target as GameObject;
            if (go != null)
            {
                bool active = go.activeInHierarchy;
                go.m_transform.Attach(null);
                DestroyTree(go, active);
                return;
            }
            Component c = target as Component;
            if (c is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted.");
                return;
            }
            if (c is MonoBehaviour mb)
            {
                if (mb.m_awoken && mb.enabled && mb.gameObject.activeInHierarchy) Send(mb, "OnDisable");
                if (mb.m_awoken) Send(mb, "OnDestroy");
                Forget(mb);
            }
            if (c != null) c.gameObject.m_components.Remove(c);
            target.m_destroyed = true;
        }

        private static void DestroyTree(GameObject go, bool active)
        {
            foreach (Component c in go.m_components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.m_awoken && mb.enabled && active) Send(mb, "OnDisable");
            }
            foreach (Component c in go.m_components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    if (mb.m_awoken) Send(mb, "OnDestroy");
                    Forget(mb);
                }
                c.m_destroyed = true;
            }
            foreach (Transform child in go.m_transform.m_children.ToArray()) DestroyTree(child.gameObject, active && child.gameObject.m_activeSelf);
            go.m_destroyed = true;
            GameObject.s_all.Remove(go);
        }

        private static void Forget(MonoBehaviour mb)
        {
            StopCoroutines(mb);
            s_invocations.RemoveAll(i => i.owner == (object)mb);
            s_behaviours.Remove(mb);
        }

        private static bool Live(MonoBehaviour mb)
        {
            return !mb.m_destroyed && mb.m_started && mb.isActiveAndEnabled;
        }

        internal static void Step(float dt)
        {
            Time.s_unscaledDeltaTime = dt;
            // Delta time is not capped here, while Unity limits it by Time.maximumDeltaTime.
            Time.s_deltaTime = dt * Time.s_timeScale;
            Time.s_time += Time.s_deltaTime;
            Time.s_levelTime += Time.s_deltaTime;
            Time.s_realtime += dt;
            Time.s_frameCount++;

            // No FixedUpdate or physics step runs in this frame, while Unity calls FixedUpdate at
            // a fixed timestep before Update.
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
            {
                if (mb.m_started || mb.m_destroyed || !mb.m_awoken || !mb.isActiveAndEnabled) continue;
                mb.m_started = true;
                if (Send(mb, "Start") is IEnumerator routine) StartCoroutine(mb, routine);
            }
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
            {
                if (Live(mb)) Send(mb, "Update");
            }
            if (TweenPhase != null) TweenPhase(Time.s_deltaTime, dt);
            RunInvocations();
            RunCoroutines(false);
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
            {
                if (Live(mb)) Send(mb, "LateUpdate");
            }
            if (GUIPhase != null) GUIPhase();
            // OnGUI runs once per frame here, while Unity calls it at least twice per frame
            // (layout and repaint) plus once for each input event.
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
            {
                if (Live(mb)) Send(mb, "OnGUI");
            }
            RunCoroutines(true);
            // Destroys happen after the end-of-frame coroutines here, while Unity destroys objects
            // after Update and before rendering, which comes before WaitForEndOfFrame resumes.
            RunDestroys();
            Input.s_mouseDown.Clear();
            Input.s_touches.Clear();
        }

        internal static void Reset()
        {
            foreach (GameObject go in GameObject.s_all.ToArray())
            {
                if (!go.m_destroyed && go.m_transform != null && go.m_transform.m_parent == null) DestroyNow(go);
            }
            GameObject.s_all.Clear();
            s_behaviours.Clear();
            s_coroutines.Clear();
            s_invocations.Clear();
            s_destroys.Clear();
        }
    }
}
