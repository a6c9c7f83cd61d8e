/*
 * Play-mode tests for the main-thread executor in a scene named after the class with a "Scene"
 * suffix. One test calls Run from a worker thread and checks, after a wait long enough for Update
 * to drain the queue, that the queued call reached a substituted preference manager. The other
 * substitutes the scene manager to capture the unload handler the executor registers, then invokes
 * it to check that pending scene actions are dropped while global ones still run.
 */
using System;
using System.Collections;
using Brarorix.Concept.Common;
using Brarorix.Concept.Common.TestHelpers;
using Brarorix.Concept.Global.LoadScene;
using Brarorix.Concept.Global.Preference;
using Brarorix.Injectro.Core;
using Brarorix.Injectro.Test.Integration;
using NSubstitute;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.TestTools;

namespace Brarorix.Concept.Global.MainThread.Test
{
    public class MainThreadExecutorTest : BaseLoadSceneForTest
    {
        protected override string SceneName => nameof(MainThreadExecutorTest) + "Scene";
        
        [UnityTest]
        public IEnumerator Call_from_parallel_thread_recieved()
        {
            yield return LoadScene();

            var preferenceManager = TestUtils.Mock<IPreferenceManager>();
            preferenceManager.SaveValue("intValue", 10);
            // This direct call is counted as well, so the total expected below is two.
            preferenceManager.Received().SaveValue("intValue", 10);

            var thread = new System.Threading.Thread(MainThreadSaveCall);
            thread.Start(preferenceManager);
            
            // The worker only enqueues; the save itself happens on the main thread in a later
            // Update, so the test waits a second of frames.
            yield return new WaitForSeconds(1);
            
            preferenceManager.Received().SaveValue("stringValue2", "test2");
            
            preferenceManager.ReceivedWithAnyArgs(2).SaveValue(string.Empty, new object());

            yield return null;
        }
        
        [UnityTest]
        public IEnumerator Not_Run_Scene_Actions()
        {
            var changeSceneAction = default(Action<SceneEvent>);
            var loadSceneMock = Substitute.For<ILoadSceneManager>();
            loadSceneMock.When(manager => manager.AddListener(Arg.Any<SceneEvent>(),
                                                              Arg.Any<Action<SceneEvent>>(),
                                                              Arg.Any<EventContextType>()))
                         .Do(info =>
                             {
                                 // info[1] is the handler argument; the variable keeps whichever
                                 // handler was registered last on the mock.
                                 changeSceneAction = (Action<SceneEvent>)info[1];
                             });
            Mocks.Add<ILoadSceneManager>(loadSceneMock);

            yield return LoadScene();

            var mainThreadExecutor = context.GetBean<IMainThreadExecutor>();

            var sceneBool = false;
            var globalBool = false;
            
            Action sceneAction = () => sceneBool = true;
            Action globalAction = () => globalBool = true;
            mainThreadExecutor.Run(sceneAction);
            mainThreadExecutor.Run(globalAction, EventContextType.Global);

            yield return new WaitForSeconds(0.2f);

            Assert.That(sceneBool, Is.True);
            Assert.That(globalBool, Is.True);     
            
            // New lambdas are assigned, so only the actions queued next set the flags to false;
            // the earlier ones already ran.
            sceneAction = () => sceneBool = false;
            globalAction = () => globalBool = false;

            mainThreadExecutor.Run(sceneAction);
            mainThreadExecutor.Run(globalAction, EventContextType.Global);
            // Calling the handler directly clears the scene queue before any frame runs it, and
            // the event type is not inspected, so a LoadSceneEvent works. sceneBool therefore
            // stays true and only globalBool turns false.
            changeSceneAction(new LoadSceneEvent());

            yield return new WaitForSeconds(0.2f);

            Assert.That(sceneBool, Is.True);
            Assert.That(globalBool, Is.False);   
        }

        /// <summary>
        /// Runs on the worker thread and only calls Run; SaveValue executes later on the main
        /// thread.
        /// </summary>
        private void MainThreadSaveCall(object manager)
        {
            var preferenceManager = (IPreferenceManager) manager;
            context.GetBean<IMainThreadExecutor>().Run(() =>
                                                       {
                                                           preferenceManager.SaveValue("stringValue2", "test2");
                                                       });
        }
    }
}
