/*
 * Queues actions from any thread and runs them on Unity's main thread from Update, a few per
 * frame. Run adds an action to a scene queue or a global queue under a shared lock. Update drains
 * up to RunsPerFrame actions, scene ones before global ones, and the scene queue is emptied
 * whenever the scene manager reports an unload. The queues are created in PostResolved, so Run and
 * Update depend on that having happened first.
 */
using System;
using System.Collections.Generic;
using Brarorix.Concept.Common;
using Brarorix.Concept.Global.LoadScene;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Global.MainThread
{
    [Singleton]
    public class MainThreadExecutor : MonoBehaviour, IMainThreadExecutor, IPostResolved, IBean
    {        
        private Queue<Action> globalRunnables;
        private Queue<Action> sceneRunnables;
        private readonly object lockObject = new object();
        
        [Inject] private ILoadSceneManager loadSceneManager;

        /// <summary>
        /// Example: with 5, three pending scene actions and four global ones run as three scene
        /// plus two global this frame, and the last two global next frame.
        /// </summary>
        public int RunsPerFrame = 5;
        
        public void Run(Action runnable,
                         EventContextType contextType = EventContextType.Scene)
        {
            lock (lockObject)
            switch(contextType)
            {
                case EventContextType.Scene:
                    sceneRunnables.Enqueue(runnable);
                    break;
                case EventContextType.Global:
                    globalRunnables.Enqueue(runnable);
                    break;
            }
        }

        public void PostResolved()
        {
            globalRunnables = new Queue<Action>();
            sceneRunnables = new Queue<Action>();
            loadSceneManager.AddListener(new UnloadSceneEvent(), OnSceneUnload, EventContextType.Global);
        }

        private void Update()
        {
            // The lock is held while actions run; C# locks are reentrant, so an action may call
            // Run on the main thread, while other threads' Run calls wait for the batch to finish.
            lock (lockObject)
            for(int i = 0; i < RunsPerFrame; i++)
            {
                if(sceneRunnables.Count > 0)
                {
                    sceneRunnables.Dequeue().Invoke();
                }
                else if(globalRunnables.Count > 0)
                {
                    globalRunnables.Dequeue().Invoke();
                }
                else
                {
                    break;
                }
            }
        }

        private void OnSceneUnload(SceneEvent sceneEvent)
        {
            lock (lockObject)
            sceneRunnables.Clear();
        }
    }
}
