// Stand-in for the Unity engine's player loop, coroutines and yield instructions. The host drives it:
// PlayerLoop.RunFrame() advances Time by one frame and runs Start, FixedUpdate, Update, coroutines,
// Invoke timers, LateUpdate and the end of frame, then destroys what was destroyed. A coroutine's
// "yield return null" goes on in the next frame, also when it was started in this frame's Update.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static partial class PlayerLoop
    {
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<float, Action>> scheduled = new List<KeyValuePair<float, Action>>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        internal class InvokeEntry
        {
            public MonoBehaviour target;
            public string method;
            public float due;
            public float repeat;
        }

        /// <summary>The frame length the loop advances Time by.</summary>
        public static float FrameTime = 1f / 30f;

        internal static MethodInfo Find(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            MethodInfo m;
            if (methods.TryGetValue(key, out m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .Where(x => x.Name == name && x.GetParameters().Length <= 1)
                     .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            methods[key] = m;
            return m;
        }

        /// <summary>Calls a message method (Awake, Update, OnApplicationPause, ...) on a behaviour if it has one.</summary>
        public static object Call(object target, string name, object arg = null)
        {
            MethodInfo m = Find(target.GetType(), name);
            if (m == null) return null;
            try
            {
                object result = m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
                MonoBehaviour mb = target as MonoBehaviour;
                if (result is IEnumerator && mb != null && (name == "Start" || mb.isActiveAndEnabled)) mb.StartCoroutine((IEnumerator)result);
                return result;
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        internal static void Schedule(float time, Action action) { scheduled.Add(new KeyValuePair<float, Action>(time, action)); }

        internal static void AddInvoke(MonoBehaviour target, string method, float time, float repeat)
        {
            invokes.Add(new InvokeEntry { target = target, method = method, due = Time.time + time, repeat = repeat });
        }

        static IEnumerable<MonoBehaviour> Running()
        {
            return behaviours.ToArray().Where(b => !b.destroyed && b.isActiveAndEnabled);
        }

        /// <summary>Runs one frame of the player loop.</summary>
        public static void RunFrame()
        {
            Time.Advance(FrameTime);
            foreach (MonoBehaviour b in Running())
                if (!b.started && b.isActiveAndEnabled) { b.started = true; Call(b, "Start"); }
            foreach (MonoBehaviour b in Running()) Call(b, "FixedUpdate");
            Physics.Simulate(Time.fixedDeltaTime);
            foreach (MonoBehaviour b in Running()) Call(b, "Update");
            foreach (KeyValuePair<float, Action> s in scheduled.Where(s => s.Key <= Time.time).ToArray())
            {
                scheduled.Remove(s);
                s.Value();
            }
            foreach (InvokeEntry i in invokes.Where(i => i.due <= Time.time).ToArray())
            {
                if (i.repeat >= 0f) i.due += Mathf.Max(i.repeat, 0.0001f); else invokes.Remove(i);
                if (!i.target.destroyed) Call(i.target, i.method);
            }
            StepCoroutines(false);
            foreach (MonoBehaviour b in Running()) Call(b, "LateUpdate");
            StepCoroutines(true);
            foreach (Object o in pendingDestroy.ToArray()) o.DestroyNow();
            pendingDestroy.Clear();
            behaviours.RemoveAll(b => b.destroyed);
            Time.frameCount++;
        }

        static void StepCoroutines(bool endOfFrame)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.destroyed || !b.gameObject.activeInHierarchy) continue;
                foreach (Coroutine c in b.coroutines.ToArray())
                    if (!c.finished && c.waitingEndOfFrame == endOfFrame) c.Step();
                b.coroutines.RemoveAll(c => c.finished);
            }
        }

        /// <summary>Sends an application message (OnApplicationPause, OnApplicationFocus, OnApplicationQuit) to every behaviour.</summary>
        public static void SendApplicationMessage(string name, object arg = null)
        {
            foreach (MonoBehaviour b in Running()) Call(b, name, arg);
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object waitingOn;
        internal bool finished;
        internal bool waitingEndOfFrame;
        internal string methodName;
        int resumeFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
            methodName = routine.GetType().Name.Split('>')[0].TrimStart('<');
        }

        internal bool Holds(IEnumerator routine) { return stack.Contains(routine); }

        bool Waiting()
        {
            if (waitingOn == null) return Time.frameCount < resumeFrame;
            if (waitingOn is WaitForSeconds) return Time.time < ((WaitForSeconds)waitingOn).until;
            if (waitingOn is WaitForSecondsRealtime) return Time.realtimeSinceStartup < ((WaitForSecondsRealtime)waitingOn).until;
            if (waitingOn is Coroutine) return !((Coroutine)waitingOn).finished;
            if (waitingOn is CustomYieldInstruction) return ((CustomYieldInstruction)waitingOn).keepWaiting;
            if (waitingOn is AsyncOperation) return !((AsyncOperation)waitingOn).isDone;
            return false;
        }

        internal void Step()
        {
            if (finished || Waiting()) return;
            waitingOn = null;
            waitingEndOfFrame = false;
            while (stack.Count > 0)
            {
                IEnumerator top = stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); finished = true; return; }
                if (finished) return;
                if (!moved) { stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator) { stack.Push((IEnumerator)y); continue; }
                if (y is WaitForSeconds) ((WaitForSeconds)y).until = Time.time + ((WaitForSeconds)y).seconds;
                if (y is WaitForSecondsRealtime) ((WaitForSecondsRealtime)y).until = Time.realtimeSinceStartup + ((WaitForSecondsRealtime)y).seconds;
                waitingEndOfFrame = y is WaitForEndOfFrame;
                waitingOn = y;
                resumeFrame = Time.frameCount + 1;
                return;
            }
            finished = true;
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        internal float until;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        internal readonly float seconds;
        internal float until;
        public WaitForSecondsRealtime(float time) { seconds = time; }
        public override bool keepWaiting { get { return false; } }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return predicate(); } }
    }

    public partial class AsyncOperation : YieldInstruction
    {
        internal bool done = true;
        public virtual bool isDone { get { return done; } internal set { done = value; } }
        public float progress { get { return isDone ? 1f : 0f; } }
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
        public event Action<AsyncOperation> completed { add { value(this); } remove { } }
    }
}
