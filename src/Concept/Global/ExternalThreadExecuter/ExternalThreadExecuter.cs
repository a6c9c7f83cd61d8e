/*
 * Runs actions one at a time on a single background thread that is created on demand. Run enqueues
 * a task under lockObject and starts the thread if none is running. The loop takes tasks under the
 * same lock, and when the queue is empty it clears externalThread and exits, so the next Run
 * starts a new thread. PostResolved creates the ExecuteInfo handed to every action and subscribes
 * to scene unloads. On an unload, scene-context tasks are dropped, global ones are kept, and the
 * flag read through IsSceneChanged is raised.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Brarorix.Concept.Common;
using Brarorix.Concept.Global.LoadScene;
using Brarorix.Concept.Global.MainThread;
using Brarorix.Injectro.Core;
using UnityEngine;
using IExternalThreadExecuter = Brarorix.Concept.Global.ExternalThreadExecuter.IExternalThreadExecuter;

namespace Brarorix.Concept.Global.ExternalThreadExecuter
{
    [Singleton]
    public class ExternalThreadExecuter : MonoBehaviour, IExternalThreadExecuter, IPostResolved
    {
        [Inject] private IMainThreadExecutor mainThreadExecutor;
        [Inject] private ILoadSceneManager loadSceneManager;
        
        private Thread externalThread;
        /// <summary>
        /// The queue is shared by callers of Run, the worker thread and SceneSwitch. Steps that
        /// span several queue calls also hold lockObject.
        /// </summary>
        private volatile BlockingQueue<RunTask> tasks = new BlockingQueue<RunTask>();
        private object lockObject = new object();
        private ExecuteInfo info;
        private bool sceneChanged = false;
        
        public void PostResolved()
        {
            info = new ExecuteInfo(this);
            loadSceneManager.AddListener(new UnloadSceneEvent(), sceneEvent => { SceneSwitch(); }, EventContextType.Global);
        }

        private void SceneSwitch()
        {
            lock (lockObject)
            {
                //remove non global tasks
                IList<RunTask> globalTasks = new List<RunTask>();
                try
                {
                    // This loop drains the queue by dequeuing until it is empty. The catch below
                    // ends it.
                    foreach (var runTask in tasks)
                    {
                        if (runTask.ContextType == EventContextType.Global)
                        {
                            globalTasks.Add(runTask);
                        }
                    }
                }
                catch (InvalidOperationException)
                {
                    //it's ok
                }
                tasks.Clear();
                // Kept global tasks are put back in their original order.
                globalTasks.ToList().ForEach(task => tasks.Enqueue(task));
                
                sceneChanged = true;
            }
        }

        public void Run(Action<ExecuteInfo> action, EventContextType contextType = EventContextType.Scene) {
            if (action == null) {
                Debug.LogError( "ExternalThreadExecutor: cannot run null action" );
                return;
            }

            lock (lockObject) {
                tasks.Enqueue(new RunTask(action, contextType));
                // The loop nulls externalThread under this same lock when it finds the queue
                // empty. A racing Run therefore either has its task picked up by the running loop
                // or starts a new thread.
                if (externalThread == null)
                {
                    StartExternalThread();
                }
            }
        }

        public void StopAll()
        {
            // StopAll does not take lockObject. An action already running finishes, then the
            // worker finds the queue empty and exits.
            tasks.Clear();
        }

        private void StartExternalThread()
        {
            externalThread = new Thread(() =>
            {
                try
                {
                    ExternalThreadLoop();
                }
                catch (Exception e)
                {
                    // Exceptions that escape the loop are passed to the main-thread executor to be
                    // logged.
                    mainThreadExecutor.Run(() => { Debug.LogError(e); });
                }
            });
            externalThread.Start();
        }

        private void ExternalThreadLoop()
        {
            while (true)
            {
                Action<ExecuteInfo> action = null;
                lock (lockObject) {
                    try
                    {
                        // On an empty queue Dequeue throws and action stays null, which ends the
                        // loop below.
                        action = tasks.Dequeue().Action;
                    }
                    catch (InvalidOperationException)
                    {
                        //it's ok
                    }
                    if (action == null) {
                        externalThread = null;
                        break;
                    }
                    // Reset under the lock as the action is taken, so IsSceneChanged reports any
                    // scene switch that happened after this action left the queue.
                    sceneChanged = false;
                }
                try {
                    // The action runs outside the lock, so Run and SceneSwitch are not held up
                    // while it executes. An exception from one action is logged and the loop
                    // continues with the next.
                    action(info);
                } catch (Exception e) {
                    mainThreadExecutor.Run(() => { Debug.LogError(e); });
                }
            }
        }

        private void OnDestroy()
        {
            StopAll();
        }

        public class ExecuteInfo
        {
            private ExternalThreadExecuter executer;

            public ExecuteInfo(ExternalThreadExecuter executer)
            {
                this.executer = executer;
            }

            public bool IsSceneChanged()
            {
                // Read without lockObject. The value is true if a scene unload happened after the
                // current action was taken from the queue.
                return executer.sceneChanged;
            }
        }
        
        /// <summary>
        /// Pairs an action with its context type, which SceneSwitch uses to decide whether the task
        /// survives a scene unload.
        /// </summary>
        private class RunTask
        {
            public RunTask(Action<ExecuteInfo> action, EventContextType contextType)
            {
                Action = action;
                ContextType = contextType;
            }

            public Action<ExecuteInfo> Action { get; private set; }
            public EventContextType ContextType { get; private set; }
        }
    }
}
