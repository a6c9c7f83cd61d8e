/*
 * Play-mode tests for the event bus: each test loads a test scene, fetches the
 * EventControllerTestManager bean from the global context and drives an EventController<TestEvent>
 * through it. The manager builds that bus once injection has supplied the scene loader, so
 * scene-unload clearing is wired in. The cases cover a raise reaching a listener, a repeated
 * subscription running once, Scene listeners dropped on a scene change while Global ones survive,
 * and removal. Teardown destroys every root GameObject so the next test starts from an empty
 * hierarchy.
 */
using System.Collections;
using NUnit.Framework;
using Brarorix.Concept.Global.LoadScene;
using Brarorix.Injectro.Core;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.TestTools;

namespace Brarorix.Concept.Common.Test
{
    public class TestEvent : BaseEvent
    {
    }

    public class EventControllerTestManager : MonoBehaviour, IEventControllerTestManager, IPostResolved, IBean,
        IEventController<TestEvent>
    {
        [Inject] private ILoadSceneManager loadSceneManager;
        private EventController<TestEvent> eventController;

        public void PostResolved()
        {
            // Needs the injected loadSceneManager, so it is built after resolution; the default
            // autoUnloadSceneEvents subscribes the bus to scene unloads.
            eventController = new EventController<TestEvent>(loadSceneManager);
        }

        public void AddListener(TestEvent baseEvent, System.Action<TestEvent> action,
            EventContextType eventContextType = EventContextType.Scene)
        {
            eventController.AddListener(baseEvent, action, eventContextType);
        }

        public void RemoveListener(TestEvent baseEvent, System.Action<TestEvent> action,
            EventContextType eventContextType = EventContextType.Scene)
        {
            eventController.RemoveListener(baseEvent, action, eventContextType);
        }

        public void RaiseEvents()
        {
            eventController.RaiseEvent(new TestEvent());
        }
    }

    public class EventControllerTest
    {
        private const string FirstSceneName = "EventControllerTestScene";
        private const string SecondSceneName = "EventControllerTestScene2";
        GlobalContext globalContext;

        public IEnumerator LoadScene(string name)
        {
            var async = SceneManager.LoadSceneAsync(name);
            while (!async.isDone)
                yield return null;

            // Read only after the load finishes, so each test talks to the context of the scene it
            // just loaded; tests must yield this before calling GetBean.
            globalContext = GlobalContext.Instance;
        }

        [UnityTest]
        public IEnumerator Invoke_EventController_EventCalled()
        {
            yield return LoadScene(FirstSceneName);

            var eventControllerManager = globalContext.GetBean<IEventControllerTestManager>();
            var isCalled = false;
            eventControllerManager.AddListener(new TestEvent(), testEvent => { isCalled = true; });
            eventControllerManager.RaiseEvents();
            Assert.That(isCalled, Is.EqualTo(true));
        }

        [UnityTest]
        public IEnumerator Invoke_EventController_NotMultipliedEvents()
        {
            yield return LoadScene(FirstSceneName);

            var eventControllerManager = globalContext.GetBean<IEventControllerTestManager>();
            var callingTimes = 0;
            // One delegate instance is added twice, so the bus's Contains check rejects the second
            // add and the count stays 1.
            System.Action<TestEvent> eventHandler = eve => { callingTimes++; };
            eventControllerManager.AddListener(new TestEvent(), eventHandler);
            eventControllerManager.AddListener(new TestEvent(), eventHandler);
            eventControllerManager.RaiseEvents();
            Assert.That(callingTimes, Is.EqualTo(1));
        }

        [UnityTest]
        public IEnumerator Invoke_EventController_ClearSceneEvents()
        {
            yield return LoadScene(FirstSceneName);

            var eventControllerManager = globalContext.GetBean<IEventControllerTestManager>();
            var sceneCalled = false;
            var globalCalled = false;
            eventControllerManager.AddListener(new TestEvent(), testEvent => { sceneCalled = true; });
            eventControllerManager.AddListener(new TestEvent(), (testEvent) => globalCalled = true,
                EventContextType.Global);
            // The test expects this scene change to clear the Scene-context listener while leaving
            // the Global one in place.
            yield return LoadScene(SecondSceneName);
            eventControllerManager.RaiseEvents();
            Assert.That(sceneCalled, Is.EqualTo(false));
            Assert.That(globalCalled, Is.EqualTo(true));
        }

        [UnityTest]
        public IEnumerator Remove_Listener()
        {
            yield return LoadScene(FirstSceneName);

            var eventControllerManager = globalContext.GetBean<IEventControllerTestManager>();
            var sceneCalled = false;
            System.Action<TestEvent> action = testEvent => sceneCalled = true;
            eventControllerManager.AddListener(new TestEvent(), action);
            // A fresh TestEvent still finds the bucket because buckets are keyed by event type;
            // the action must be the same delegate instance that was added.
            eventControllerManager.RemoveListener(new TestEvent(), action);
            eventControllerManager.RaiseEvents();
            Assert.That(sceneCalled, Is.EqualTo(false));
        }

        [TearDown]
        public void ClearMocks()
        {
            Mocks.ClearMocks();
        }

        [TearDown]
        public void DestroyEveryObject()
        {
            var allObjects = Object.FindObjectsOfType<GameObject>();
            var destroyedObjectsCount = 0;

            foreach (var o in allObjects)
            {
                // Only roots are destroyed, since destroying a root also removes its children.
                if (o.transform.parent != null)
                    continue;

                // DestroyImmediate removes them at once rather than at frame end, before the next
                // test loads its scene.
                Object.DestroyImmediate(o);
                destroyedObjectsCount++;
            }

            Debug.LogFormat("{0} objects destroyed", destroyedObjectsCount);
        }
    }
}
