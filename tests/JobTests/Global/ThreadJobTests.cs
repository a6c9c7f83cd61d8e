/*
 * Checks the main-thread and external-thread executors of the composed first scene. Work queued
 * from other threads runs on the main thread in later frames, and scene-context work is dropped
 * when its scene unloads while global work survives. The second test queues 400000 global items
 * from four threads at once and counts that every one ran.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Brarorix.Concept.Common;
using Brarorix.Concept.Global.ExternalThreadExecuter;
using Brarorix.Concept.Global.MainThread;
using NUnit.Framework;
using UnityEngine.TestTools;

namespace Brarorix.JobTests.Global
{
    /// <summary>
    /// G13: work handed between the main thread and a background thread.
    /// </summary>
    public class ThreadJobTests : JobTest
    {
        [UnityTest]
        public IEnumerator G13_queued_work_runs_on_its_thread_and_scene_work_is_dropped_on_unload()
        {
            yield return LoadComposed("InitScene");
            var main = Global<IMainThreadExecutor>();
            var mainThread = Thread.CurrentThread;
            var ran = new List<string>();
            var worker = new Thread(() =>
            {
                for (int i = 0; i < 3; i++)
                {
                    // Queued from the worker; each global item records whether it actually ran on
                    // the main thread.
                    main.Run(() => ran.Add(Thread.CurrentThread == mainThread ? "global" : "elsewhere"), EventContextType.Global);
                    main.Run(() => ran.Add("scene"));
                }
            });
            worker.Start();
            worker.Join();
            yield return null;
            // Within the frame the scene items run before the global ones; the third global item
            // runs later, as ran.Skip(5) below shows.
            Assert.That(ran, Is.EqualTo(new[] {"scene", "scene", "scene", "global", "global"}));

            var external = Global<IExternalThreadExecuter>();
            var started = new ManualResetEventSlim();
            var gate = new ManualResetEventSlim();
            var done = new List<string>();
            // The first job signals that it started, then blocks on gate until after the scene
            // change, so it is still running when Menu loads.
            external.Run(info =>
            {
                started.Set();
                gate.Wait();
                done.Add(Thread.CurrentThread == mainThread ? "on main" : "running, scene changed " + info.IsSceneChanged());
            });
            // Confirms the first job is running before the next ones are queued behind it.
            Assert.That(started.Wait(1000), Is.True);
            // Queued in scene context while the first job holds the worker; the scene change drops
            // it, so only 'global' follows.
            external.Run(info => done.Add("scene"));
            external.Run(info => done.Add("global"), EventContextType.Global);
            main.Run(() => ran.Add("scene"));
            main.Run(() => ran.Add("global 2"), EventContextType.Global);
            // Loading Menu unloads the current scene, dropping the scene-context items queued on
            // both executors.
            yield return Load("Menu");
            gate.Set();
            // Blocks for up to two seconds until both remaining jobs have run.
            SpinWait.SpinUntil(() => done.Count == 2, 2000);
            Assert.That(done, Is.EqualTo(new[] {"running, scene changed True", "global"}));
            // The first five entries come from the first part; the scene item queued before the
            // load is gone.
            Assert.That(ran.Skip(5), Is.EqualTo(new[] {"global", "global 2"}));
        }

        [UnityTest]
        public IEnumerator G13_work_queued_from_several_threads_at_once_all_runs()
        {
            yield return LoadComposed("InitScene");
            var main = Global<IMainThreadExecutor>();
            ((MainThreadExecutor) main).RunsPerFrame = 100000;
            var ran = 0;
            var workers = Enumerable.Range(0, 4).Select(w => new Thread(() =>
            {
                for (int i = 0; i < 100000; i++)
                {
                    // ran++ runs only on the main thread, so the count is exact as long as no item
                    // is lost.
                    main.Run(() => ran++, EventContextType.Global);
                }
            })).ToList();
            workers.ForEach(w => w.Start());
            // Yields frames while the workers still queue, so items run on the main thread while
            // other threads are still adding them.
            while (workers.Any(w => w.IsAlive))
            {
                yield return null;
            }

            yield return Frames(10, () => ran >= 400000);

            Assert.That(ran, Is.EqualTo(400000));
        }
    }
}
