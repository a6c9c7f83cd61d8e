/*
 * Play-mode tests that load a dedicated scene, take the IExternalThreadExecuter from the injection
 * context and check how it runs delegates off the main thread. They check that a delegate's effect
 * shows up after a wait, and that heavy work handed to the executer keeps frames shorter than the
 * same work done inline. They also check that StopAll drops waiting delegates but allows later
 * runs, that unloading a scene drops scene-context delegates but keeps global ones, and that
 * ExecuteInfo reports a scene change. Two tests swap ILoadSceneManager for an NSubstitute mock
 * before loading so they can fire the unload listener by hand.
 */
using NUnit.Framework;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using UnityEngine.TestTools;
using NSubstitute;
using Brarorix.Concept.Common;
using Brarorix.Injectro.Test.Integration;

namespace Brarorix.Concept.Global.ExternalThreadExecuter.Test
{
    public class ExternalThreadExecuterTest : BaseLoadSceneForTest
    {
        protected override String SceneName => "ExternalThreadExecuterTestScene";

        /// <summary>
        /// Shortcut that queues the action in the scene context.
        /// </summary>
        void ExternalThreadCall(Action<ExternalThreadExecuter.ExecuteInfo> action)
        {
            context.GetBean<IExternalThreadExecuter>().Run(action, EventContextType.Scene);
        }

        [UnityTest]
        public IEnumerator Call_parallel_thread_recieved()
        {
            yield return LoadScene();
            var vector3 = Vector3.zero;
            // The lambda writes a captured local from the worker thread; the one-second wait gives
            // it time to run before the assertion.
            ExternalThreadCall(info => vector3 = Vector3.right);
            yield return new WaitForSeconds(1);
            Assert.That(vector3, Is.EqualTo(Vector3.right));
        }

        [UnityTest]
        public IEnumerator Comparison_effects_of_calculations_on_main_thread()
        {
            yield return LoadScene();
            // Each delta keeps the longest gap between frame ends seen in its loop, in
            // milliseconds.
            float timeMainDelta = 0, timeExThreadDelta = 0;
            bool isCalculationEnded = false;
            var dateTime = DateTime.Now;
            var time = 0f;
            for (int i = 0; i < 10; i++)
            {
                // On the third pass the heavy loop runs inline, so the frame that contains it
                // takes longer.
                if (i == 2)
                    ProcessLoad();
                // time holds the gap measured on the previous pass, so the gap measured on the
                // last pass is never compared.
                if (timeMainDelta < time) timeMainDelta = time;
                yield return new WaitForEndOfFrame();
                time = (float)DateTime.Now.Subtract(dateTime).TotalMilliseconds;
                dateTime = DateTime.Now;
            }
                
            // Resets the baseline so the second loop starts timing from a fresh frame end.
            yield return new WaitForEndOfFrame();
            dateTime = DateTime.Now;
            time = 0;
            for (int i = 0; i < 10; i++)
            {
                if (i == 2)
                {
                    // Same work as the first loop, but handed to the executer so the main thread
                    // can keep drawing frames.
                    ExternalThreadCall(info => {
                        ProcessLoad();
                        isCalculationEnded = true;
                    });
                }
                if (timeExThreadDelta < time) timeExThreadDelta = time;
                yield return new WaitForEndOfFrame();
                time = (float)DateTime.Now.Subtract(dateTime).TotalMilliseconds;
                dateTime = DateTime.Now;
            }
            // Gives the background work time to finish before its flag is checked.
            yield return new WaitForSeconds(1);
            Assert.IsTrue(isCalculationEnded);
            Assert.Greater(timeMainDelta, timeExThreadDelta);
        }

        [UnityTest]
        public IEnumerator Stop_run_external_thread()
        {
            yield return LoadScene();
            var externalThreadExecuter = context.GetBean<IExternalThreadExecuter>();
            var i = 0;
            var isWork = false;
            externalThreadExecuter.Run(info => isWork = true, EventContextType.Scene);
            yield return new WaitForSeconds(1);
            Assert.IsTrue(isWork);
            for (int j = 0; j < 3; j++)
            {
                // Three delegates of 1.5 s each; the test expects them to run one after another,
                // so after one second the first is still sleeping.
                externalThreadExecuter.Run(info =>
                {
                    Thread.Sleep(1500);
                    i++;
                }, EventContextType.Scene);
            }
            yield return new WaitForSeconds(1);
            // The test expects the delegate already running to finish and the two still waiting to
            // be dropped.
            externalThreadExecuter.StopAll();
            yield return new WaitForSeconds(4);
            // Five seconds after queuing is enough for all three to finish (3 × 1.5 s = 4.5 s), so
            // a count of 1 shows that two were dropped.
            Assert.That(i, Is.EqualTo(1));
            isWork = false;
            // A run after StopAll must still execute, so stopping does not disable the executer.
            externalThreadExecuter.Run(info => isWork = true, EventContextType.Scene);
            yield return new WaitForSeconds(3);
            Assert.That(i, Is.EqualTo(1));
            Assert.IsTrue(isWork);
            yield return null;
        }

        [UnityTest]
        public IEnumerator Remove_local_tasks_on_scene_switch()
        {
            var loadSceneManager = Substitute.For<Brarorix.Concept.Global.LoadScene.ILoadSceneManager>();
            Action<Brarorix.Concept.Global.LoadScene.SceneEvent> unloadSceneListener = null;
            // WhenForAnyArgs ignores the matchers, so any AddListener call stores its second
            // argument as the listener to fire later.
            loadSceneManager.WhenForAnyArgs(manager => manager.AddListener(
                Arg.Any<Brarorix.Concept.Global.LoadScene.UnloadSceneEvent>(),
                Arg.Any<Action<Brarorix.Concept.Global.LoadScene.SceneEvent>>(),
                EventContextType.Scene)).Do(info =>
                {
                    unloadSceneListener = (Action<Brarorix.Concept.Global.LoadScene.SceneEvent>)info[1];
                });
            // Registered before LoadScene so that the executer built with the scene receives the
            // mock.
            Brarorix.Injectro.Core.Mocks.Add<Brarorix.Concept.Global.LoadScene.ILoadSceneManager>(loadSceneManager);
            yield return LoadScene();
            IList<string> result = new List<string>();
            var externalThreadExecuter = context.GetBean<IExternalThreadExecuter>();
            // This delegate keeps the worker busy for 300 ms, so the next three are still waiting
            // when the unload fires.
            externalThreadExecuter.Run(info =>
            {
                Thread.Sleep(300);
                result.Add("0");
            }, EventContextType.Scene);
            yield return new WaitForSeconds(0.1f);
            externalThreadExecuter.Run(info => result.Add("1"), EventContextType.Scene);
            externalThreadExecuter.Run(info => result.Add("2"), EventContextType.Global);
            externalThreadExecuter.Run(info => result.Add("3"), EventContextType.Scene);
            // Fires the captured listener by hand to simulate a scene unload while "1", "2" and
            // "3" are waiting.
            unloadSceneListener.Invoke(new Brarorix.Concept.Global.LoadScene.LoadSceneEvent());
            yield return new WaitForSeconds(1);
            // The test expects "0" to finish, scene delegates "1" and "3" to be dropped and global
            // "2" to run.
            Assert.That(result.Count, Is.EqualTo(2));
            Assert.That(result[0], Is.EqualTo("0"));
            Assert.That(result[1], Is.EqualTo("2"));
        }

        [UnityTest]
        public IEnumerator Scene_changed()
        {
            var loadSceneManager = Substitute.For<Brarorix.Concept.Global.LoadScene.ILoadSceneManager>();
            Action<Brarorix.Concept.Global.LoadScene.SceneEvent> unloadSceneListener = null;
            loadSceneManager.WhenForAnyArgs(manager => manager.AddListener(
                Arg.Any<Brarorix.Concept.Global.LoadScene.UnloadSceneEvent>(),
                Arg.Any<Action<Brarorix.Concept.Global.LoadScene.SceneEvent>>(),
                EventContextType.Scene)).Do(info =>
                {
                    unloadSceneListener = (Action<Brarorix.Concept.Global.LoadScene.SceneEvent>)info[1];
                });
            Brarorix.Injectro.Core.Mocks.Add<Brarorix.Concept.Global.LoadScene.ILoadSceneManager>(loadSceneManager);
            yield return LoadScene();
            var externalThreadExecuter = context.GetBean<IExternalThreadExecuter>();
            var isSceneChanged = false;
            // IsSceneChanged is read before and after a 100 ms sleep, so the flag reflects the
            // state after the sleep.
            externalThreadExecuter.Run(info => {
                isSceneChanged = info.IsSceneChanged();
                Thread.Sleep(100);
                isSceneChanged = info.IsSceneChanged();
            }, EventContextType.Scene);
            yield return new WaitForSeconds(0.01f);
            // After 10 ms only the first read has run, before any unload.
            Assert.IsFalse(isSceneChanged);
            // The unload fires during the sleep, so the second read should return true.
            unloadSceneListener.Invoke(new Brarorix.Concept.Global.LoadScene.LoadSceneEvent());
            yield return new WaitForSeconds(0.2f);
            Assert.IsTrue(isSceneChanged);
        }

        /// <summary>
        /// CPU-bound busy work: 10,000 outer passes of 9,999 multiplications, about 10⁸ in total.
        /// </summary>
        void ProcessLoad()
        {
            var i = 1;
            for (int j = 10000, k = 0; k < j; k++)
            {
                i = 1;
                for (int l = 1; l < j; l++)
                {
                    i *= l;
                }
            }
        }
    }
}
