// Stand-in for the Unity engine: the frame loop that calls the scripts' messages, runs coroutines and destroys
// objects. It is what the engine's player loop does; a host or a test advances it one frame at a time with Frame().
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        private enum Phase
        {
            Idle,
            Fixed,
            Update,
            EndOfFrame
        }

        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<(MonoBehaviour target, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        private static readonly List<Object> pendingDestroys = new List<Object>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        private static Phase phase = Phase.Idle;
        private static float fixedTimeDebt;

        /// <summary>While above zero, objects being built (a scene, a clone) do not wake until the build ends.</summary>
        internal static int DeferActivation;

        /// <summary>Advances the game by one frame, as the engine's player loop does.</summary>
        public static void Frame()
        {
            Time.BeginFrame();
            SceneManager.ProcessLoads();
            foreach (var behaviour in Live().Where(b => !b.Started))
            {
                behaviour.Started = true;
                if (SendMessage(behaviour, "Start") is IEnumerator routine)
                {
                    StartCoroutine(routine, behaviour);
                }
            }

            phase = Phase.Fixed;
            for (fixedTimeDebt += Time.deltaTime; fixedTimeDebt >= Time.fixedDeltaTime; fixedTimeDebt -= Time.fixedDeltaTime)
            {
                Live().Where(b => b.Started).ToList().ForEach(b => SendMessage(b, "FixedUpdate"));
                ResumeCoroutines(c => c.Waiting is WaitForFixedUpdate);
            }

            phase = Phase.Update;
            Live().Where(b => b.Started).ToList().ForEach(b => SendMessage(b, "Update"));
            RunInvokes();
            ResumeCoroutines(c => !(c.Waiting is WaitForFixedUpdate || c.Waiting is WaitForEndOfFrame));
            // The animators' IK pass (base layer): the scripts beside an active animator are asked to set their IK.
            Live().Where(b => b.Started && b.GetComponent<Animator>() is Animator a && a.isActiveAndEnabled).ToList()
                .ForEach(b => SendMessage(b, "OnAnimatorIK", 0));
            Live().Where(b => b.Started).ToList().ForEach(b => SendMessage(b, "LateUpdate"));
            phase = Phase.EndOfFrame;
            ResumeCoroutines(c => c.Waiting is WaitForEndOfFrame);
            phase = Phase.Idle;
            foreach (var target in pendingDestroys.ToList())
            {
                pendingDestroys.RemoveAll(d => ReferenceEquals(d, target));
                Object.DestroyImmediate(target);
            }
        }

        /// <summary>
        /// Starts a coroutine that no behaviour owns and advances frames until it ends; false if it did not end in time.
        /// An exception that ends it is thrown here.
        /// </summary>
        public static bool RunToEnd(IEnumerator routine, int maxFrames)
        {
            var coroutine = StartCoroutine(routine, null);
            for (int i = 0; i < maxFrames && !coroutine.IsDone; i++)
            {
                Frame();
            }

            if (coroutine.Failure != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(coroutine.Failure).Throw();
            }

            return coroutine.IsDone;
        }

        /// <summary>Whether a WaitForEndOfFrame yielded now resumes in this frame's end phase.</summary>
        internal static bool InsideFrameBeforeEnd => phase == Phase.Fixed || phase == Phase.Update;

        private static IEnumerable<MonoBehaviour> Live() => behaviours.ToList().Where(b => !b.IsDestroyed && b.Enabled);

        internal static void Register(MonoBehaviour behaviour) => behaviours.Add(behaviour);

        /// <summary>Calls a script message (Awake, Update, ...) if the behaviour's class has it; exceptions are logged.</summary>
        internal static object SendMessage(MonoBehaviour behaviour, string message, params object[] args)
        {
            var method = FindMethod(behaviour.GetType(), message);
            if (method == null)
            {
                return null;
            }

            try
            {
                return method.Invoke(behaviour, method.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        private static MethodInfo FindMethod(Type type, string name)
        {
            lock (messages)
            {
                if (!messages.TryGetValue((type, name), out var method))
                {
                    for (var t = type; method == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    {
                        method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                            .FirstOrDefault(m => m.Name == name && !m.IsGenericMethod);
                    }

                    messages[(type, name)] = method;
                }

                return method;
            }
        }

        /// <summary>
        /// Brings the behaviours of an object and its children in line with their active state: Awake once an
        /// object is first active, then OnEnable or OnDisable as the object and the behaviour turn on or off.
        /// </summary>
        internal static void RefreshActivation(GameObject root)
        {
            if (DeferActivation > 0 || root.IsDestroyed || !root.IsInScene)
            {
                return;
            }

            foreach (var transform in root.transform.SelfAndDescendants().ToList())
            {
                foreach (var behaviour in transform.gameObject.ComponentList.OfType<MonoBehaviour>().ToList())
                {
                    if (behaviour.IsDestroyed)
                    {
                        continue;
                    }

                    if (!behaviour.Awoken && behaviour.gameObject.activeInHierarchy)
                    {
                        behaviour.Awoken = true;
                        SendMessage(behaviour, "Awake");
                    }

                    bool shouldRun = behaviour.Awoken && behaviour.isActiveAndEnabled && !behaviour.IsDestroyed;
                    if (shouldRun != behaviour.Enabled)
                    {
                        behaviour.Enabled = shouldRun;
                        if (!shouldRun && !behaviour.gameObject.activeInHierarchy)
                        {
                            StopCoroutines(behaviour);
                        }

                        SendMessage(behaviour, shouldRun ? "OnEnable" : "OnDisable");
                    }
                }
            }
        }

        internal static void DestroyHierarchy(GameObject root)
        {
            var all = root.transform.SelfAndDescendants().ToList();
            foreach (var component in all.SelectMany(t => t.gameObject.ComponentList).ToList())
            {
                DestroyComponent(component);
            }

            all.ForEach(t => t.gameObject.IsDestroyed = true);
        }

        internal static void DestroyComponent(Component component)
        {
            if (component is MonoBehaviour behaviour)
            {
                StopCoroutines(behaviour);
                if (behaviour.Enabled)
                {
                    behaviour.Enabled = false;
                    SendMessage(behaviour, "OnDisable");
                }

                if (behaviour.Awoken)
                {
                    SendMessage(behaviour, "OnDestroy");
                }

                behaviours.Remove(behaviour);
                invokes.RemoveAll(i => i.target == behaviour);
            }

            component.IsDestroyed = true;
        }

        internal static void ScheduleDestroy(Object target) => pendingDestroys.Add(target);

        internal static void Invoke(MonoBehaviour target, string method, float delay) => invokes.Add((target, method, Time.time + delay));

        private static void RunInvokes()
        {
            foreach (var invoke in invokes.Where(i => i.time <= Time.time).ToList())
            {
                invokes.Remove(invoke);
                SendMessage(invoke.target, invoke.method);
            }
        }

        internal static Coroutine StartCoroutine(IEnumerator routine, MonoBehaviour owner)
        {
            var coroutine = new Coroutine(routine, owner);
            coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var coroutine in coroutines.Where(c => c.Owner == owner).ToList())
            {
                coroutine.Stop();
            }
        }

        internal static void Forget(Coroutine coroutine) => coroutines.Remove(coroutine);

        private static void ResumeCoroutines(Func<Coroutine, bool> inPhase)
        {
            foreach (var coroutine in coroutines.ToList())
            {
                if (!coroutine.IsDone && inPhase(coroutine) && coroutine.IsReady())
                {
                    coroutine.Step();
                }
            }
        }
    }
}
