// Stand-in for the Unity engine's player loop (UnityEngine): the messages by name, coroutines, invokes, destruction
// and game time of each frame. The host drives it with Frame()/Run(); nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        /// <summary>
        /// Each frame is given exactly this length in this stub, unlike Unity, where a frame's
        /// length follows real time.
        /// </summary>
        public const float FrameTime = 1f / 60f;

        internal static readonly List<GameObject> gameObjects = new List<GameObject>();
        private static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        private static readonly List<MonoBehaviour> _pendingStart = new List<MonoBehaviour>();
        private static readonly List<MonoBehaviour> _pass = new List<MonoBehaviour>();
        private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        private static readonly List<Invocation> _invokes = new List<Invocation>();
        private static readonly List<KeyValuePair<Object, float>> _toDestroy = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<(Type, string), MethodInfo[]> _methods = new Dictionary<(Type, string), MethodInfo[]>();
        private static int _frame;

        private class Invocation
        {
            public MonoBehaviour target;
            public string method;
            public float time, rate;
        }

        /// <summary>Destroys every object and clears the loop's state and game time (a new scene).</summary>
        public static void Reset()
        {
            foreach (GameObject go in gameObjects.ToArray())
            {
                if (go && go.transform.parent == null)
                {
                    go.DestroyNow();
                }
            }
            gameObjects.Clear();
            _behaviours.Clear();
            _pendingStart.Clear();
            _coroutines.Clear();
            _invokes.Clear();
            _toDestroy.Clear();
            Time.Reset();
        }

        /// <summary>Runs frames for that many seconds (60 frames a second, whatever the time scale).</summary>
        public static void Run(float seconds)
        {
            // Counts unscaled frames, so at timeScale 0 frames still run while game time stands
            // still; any duration runs at least one frame.
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
            for (int i = 0; i < frames; i++)
            {
                Frame();
            }
        }

        /// <summary>One frame: Start, FixedUpdate steps, Update, coroutines and invokes, LateUpdate, OnGUI, end of frame.</summary>
        public static void Frame()
        {
            _frame++;
            Time.BeginFrame(FrameTime);
            RunStarts();
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f && Time.timeScale > 0)
            {
                Time.BeginFixedStep();
                RunStarts();
                ForEach(m => m.fixedFn);
                Resume(c => c.wait is WaitForFixedUpdate);
                Time.EndFixedStep();
            }
            RunStarts();
            ForEach(m => m.updateFn);
            RunInvokes();
            Resume(c => c.frame < _frame && Ready(c.wait));
            ForEach(m => m.lateFn);
            GUI.BeginPass();
            ForEach(m => m.guiFn);
            GUI.EndPass();
            Resume(c => c.wait is WaitForEndOfFrame);
            Input.EndFrame();
            RunDestroys();
        }

        // Over a copy made in a reused list, so that a pass allocates nothing.
        private static void ForEach(Func<MonoBehaviour, Action> fn)
        {
            _pass.Clear();
            _pass.AddRange(_behaviours);
            foreach (MonoBehaviour m in _pass)
            {
                Action a = fn(m);
                if (a != null && m.started && m.isActiveAndEnabled)
                {
                    Guard(a);
                }
            }
        }

        internal static void Guard(Action a)
        {
            try
            {
                a();
            }
            catch (Exception e)
            {
                Debug.LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
            }
        }

        private static void RunStarts()
        {
            while (true)
            {
                MonoBehaviour m = _pendingStart.FirstOrDefault(b => b.destroyed || b.isActiveAndEnabled);
                if (m == null)
                {
                    return;
                }
                _pendingStart.Remove(m);
                if (!m.destroyed && !m.started)
                {
                    m.started = true;
                    object result = Invoke(m, "Start", null, false);
                    if (result is IEnumerator routine)
                    {
                        StartCoroutine(m, routine, null);
                    }
                }
            }
        }

        private static void RunInvokes()
        {
            foreach (Invocation inv in _invokes.ToArray())
            {
                if (!_invokes.Contains(inv) || Time.time + 1e-5f < inv.time)
                {
                    continue;
                }
                if (inv.rate > 0)
                {
                    inv.time += inv.rate;
                }
                else
                {
                    _invokes.Remove(inv);
                }
                if (inv.target)
                {
                    Invoke(inv.target, inv.method, null, false);
                }
            }
        }

        private static void RunDestroys()
        {
            foreach (KeyValuePair<Object, float> pair in _toDestroy.ToArray())
            {
                if (pair.Value <= Time.time + 1e-5f)
                {
                    _toDestroy.Remove(pair);
                    if (pair.Key)
                    {
                        pair.Key.DestroyNow();
                    }
                }
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            _toDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        internal static Type FindType(string name)
        {
            return AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null);
        }

        // ---- messages -------------------------------------------------------------------------------------------

        internal static void Register(MonoBehaviour m)
        {
            _behaviours.Add(m);
            m.updateFn = Bind(m, "Update");
            m.fixedFn = Bind(m, "FixedUpdate");
            m.lateFn = Bind(m, "LateUpdate");
            m.guiFn = Bind(m, "OnGUI");
        }

        private static Action Bind(MonoBehaviour m, string name)
        {
            MethodInfo method = Methods(m.GetType(), name).FirstOrDefault(x => x.GetParameters().Length == 0);
            return method == null ? null : (Action)Delegate.CreateDelegate(typeof(Action), m, method);
        }

        // The methods of that name declared by the most derived class that declares one, private ones included.
        private static MethodInfo[] Methods(Type type, string name)
        {
            MethodInfo[] found;
            if (!_methods.TryGetValue((type, name), out found))
            {
                found = new MethodInfo[0];
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Object); t = t.BaseType)
                {
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethod).ToArray();
                    if (found.Length > 0)
                    {
                        break;
                    }
                }
                _methods[(type, name)] = found;
            }
            return found;
        }

        /// <summary>Whether the component has a message of that name (what SendMessage would reach).</summary>
        public static bool HasMessage(Component c, string name) { return Methods(c.GetType(), name).Length > 0; }

        /// <summary>The active objects, in creation order.</summary>
        public static GameObject[] ActiveObjects() { return gameObjects.Where(g => g && g.activeInHierarchy).ToArray(); }

        // Calls the message on one component; returns what the method returned (null when absent).
        internal static object Invoke(Component c, string name, object value, bool required)
        {
            MethodInfo[] methods = Methods(c.GetType(), name);
            MethodInfo m = methods.FirstOrDefault(x => x.GetParameters().Length == (value == null ? 0 : 1)
                && (value == null || x.GetParameters()[0].ParameterType.IsInstanceOfType(value)))
                ?? methods.FirstOrDefault();
            if (m == null)
            {
                if (required)
                {
                    Debug.LogError("Method " + name + " not found on " + c.GetType().Name);
                }
                return null;
            }
            object[] args = m.GetParameters().Length == 0 ? null : new[] { value ?? DefaultOf(m.GetParameters()[0].ParameterType) };
            object result = null;
            Guard(() => result = m.Invoke(c, args));
            return result;
        }

        private static object DefaultOf(Type t) { return t.IsValueType ? Activator.CreateInstance(t) : null; }

        internal static void Call(Component c, string name) { Invoke(c, name, null, false); }

        internal static bool Deliver(GameObject go, string name, object value)
        {
            if (!go || !go.activeInHierarchy)
            {
                return false;
            }
            bool received = false;
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour && !c.destroyed && HasMessage(c, name))
                {
                    received = true;
                    Invoke(c, name, value, false);
                }
            }
            return received;
        }

        // ---- activation -----------------------------------------------------------------------------------------

        internal static void Activate(Behaviour b)
        {
            if (!(b is MonoBehaviour m))
            {
                return;
            }
            if (!m.awakened)
            {
                m.awakened = true;
                Call(m, "Awake");
            }
            if (m.enabledField && m.gameObject.activeInHierarchy && !m.destroyed)
            {
                Call(m, "OnEnable");
                if (!m.started && !_pendingStart.Contains(m))
                {
                    _pendingStart.Add(m);
                }
            }
        }

        internal static void HierarchyActivationChanged(GameObject go, bool before)
        {
            bool after = go.activeInHierarchy;
            if (before == after)
            {
                return;
            }
            List<GameObject> tree = new List<GameObject>();
            CollectActiveSelf(go.transform, tree);
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.components.ToArray())
                {
                    if (!(c is MonoBehaviour m) || m.destroyed || g.activeInHierarchy != after)
                    {
                        continue;
                    }
                    if (after)
                    {
                        Activate(m);
                    }
                    else
                    {
                        StopCoroutines(m, x => true);
                        if (m.enabledField && m.awakened)
                        {
                            Call(m, "OnDisable");
                        }
                    }
                }
            }
        }

        // The object itself (just switched off, when deactivated) and the descendants that are active themselves.
        private static void CollectActiveSelf(Transform t, List<GameObject> list)
        {
            if (list.Count > 0 && !t.gameObject.activeSelfField)
            {
                return;
            }
            list.Add(t.gameObject);
            foreach (Transform c in t.children.ToArray())
            {
                CollectActiveSelf(c, list);
            }
        }

        // ---- destruction ----------------------------------------------------------------------------------------

        internal static void DestroyGameObject(GameObject go)
        {
            if (go.destroyed)
            {
                return;
            }
            List<GameObject> tree = go.transform.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).ToList();
            if (go.activeInHierarchy)
            {
                foreach (GameObject g in tree.Where(x => x.activeInHierarchy).ToArray())
                {
                    foreach (MonoBehaviour m in g.components.OfType<MonoBehaviour>().ToArray())
                    {
                        if (m.enabledField && m.awakened && !m.destroyed)
                        {
                            Call(m, "OnDisable");
                        }
                    }
                }
            }
            foreach (GameObject g in tree)
            {
                foreach (MonoBehaviour m in g.components.OfType<MonoBehaviour>().ToArray())
                {
                    if (m.awakened && !m.destroyed)
                    {
                        Call(m, "OnDestroy");
                    }
                }
            }
            go.transform.AttachTo(null);
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.components)
                {
                    Forget(c);
                }
                g.destroyed = true;
                gameObjects.Remove(g);
            }
        }

        internal static void DestroyComponent(Component c)
        {
            if (c.destroyed)
            {
                return;
            }
            if (c is MonoBehaviour m && m.awakened)
            {
                if (m.enabledField && m.gameObject.activeInHierarchy)
                {
                    Call(m, "OnDisable");
                }
                Call(m, "OnDestroy");
            }
            c.gameObject.components.Remove(c);
            Forget(c);
        }

        private static void Forget(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour m)
            {
                _behaviours.Remove(m);
                _pendingStart.Remove(m);
                StopCoroutines(m, x => true);
                CancelInvoke(m, null);
            }
        }

        // ---- coroutines and invokes -----------------------------------------------------------------------------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                return null;
            }
            if (!owner.gameObject.activeInHierarchy || owner.destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(owner, routine, methodName);
            _coroutines.Add(c);
            Step(c);
            return c;
        }

        private static void Step(Coroutine c)
        {
            while (!c.done)
            {
                bool moved = false;
                Guard(() => moved = c.Routine.MoveNext());
                if (!moved || c.done)
                {
                    Finish(c);
                    // A coroutine waiting on this one goes on at once, in the same frame.
                    foreach (Coroutine parent in _coroutines.Where(x => x.wait == (object)c).ToArray())
                    {
                        Step(parent);
                    }
                    return;
                }
                object y = c.Routine.Current;
                c.frame = _frame;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction))
                {
                    y = StartCoroutine(c.owner, nested, null);
                }
                if (y is WaitForSeconds w)
                {
                    w.until = Time.time + w.seconds;
                }
                c.wait = y;
                if (y is Coroutine child && child.done)
                {
                    continue;
                }
                return;
            }
        }

        private static void Finish(Coroutine c)
        {
            c.done = true;
            _coroutines.Remove(c);
        }

        private static bool Ready(object wait)
        {
            switch (wait)
            {
                case null:
                    return true;
                case WaitForSeconds w:
                    return Time.time + 1e-5f >= w.until;
                case Coroutine child:
                    return child.done;
                case CustomYieldInstruction custom:
                    return !custom.keepWaiting;
                case WaitForFixedUpdate _:
                case WaitForEndOfFrame _:
                    return false;
                default:
                    return true;
            }
        }

        private static void Resume(Func<Coroutine, bool> due)
        {
            foreach (Coroutine c in _coroutines.ToArray())
            {
                if (!c.done && due(c))
                {
                    Step(c);
                }
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in _coroutines.Where(x => x.owner == (object)owner && which(x)).ToArray())
            {
                Finish(c);
            }
        }

        internal static void AddInvoke(MonoBehaviour m, string method, float time, float rate)
        {
            _invokes.Add(new Invocation { target = m, method = method, time = Time.time + time, rate = rate });
        }

        internal static void CancelInvoke(MonoBehaviour m, string method)
        {
            _invokes.RemoveAll(i => i.target == (object)m && (method == null || i.method == method));
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator Routine;
        internal readonly string methodName;
        internal object wait;
        internal bool done;
        internal int frame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner;
            Routine = routine;
            this.methodName = methodName;
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        internal float until;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }
}
