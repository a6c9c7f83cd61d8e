/*
 * Type-keyed event bus: listeners are stored per runtime event type and per EventContextType, and
 * RaiseEvent calls the ones whose type matches the raised event. AddListener and RemoveListener
 * share GetEventList, which builds the nested buckets on demand. When constructed with
 * autoUnloadSceneEvents, the bus listens for scene unloads in the scene manager's Global context
 * and then empties every Scene-context list, so only Global listeners survive a scene change.
 */
using System;
using System.Collections.Generic;
using Brarorix.Concept.Global.LoadScene;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = System.Object;

namespace Brarorix.Concept.Common
{
    public abstract class BaseEvent
    {
    }

    public class EventController<T> : IEventController<T> where T : BaseEvent
    {
        private readonly ILoadSceneManager loadSceneManager;

        /// <summary>
        /// Keyed by the event object's GetType, not by T, so a subclass of T gets its own bucket
        /// and listeners added with a base-type event do not hear it.
        /// </summary>
        private readonly Dictionary<Type, Dictionary<EventContextType, List<System.Action<T>>>> allEventsDictionary =
            new Dictionary<Type, Dictionary<EventContextType, List<Action<T>>>>();

        public EventController(ILoadSceneManager loadSceneManager, bool autoUnloadSceneEvents = true)
        {
            this.loadSceneManager = loadSceneManager;
            if (autoUnloadSceneEvents)
            {
                SubscribeOnSceneUnload();
            }
        }

        /// <summary>
        /// Public so a bus built with autoUnloadSceneEvents false can subscribe later; each call
        /// passes a new lambda.
        /// </summary>
        public void SubscribeOnSceneUnload()
        {
            loadSceneManager.AddListener(new UnloadSceneEvent(), sceneEvent => { OnSceneUnload(sceneEvent.Scene); },
                EventContextType.Global);
        }

        public void AddListener(T baseEvent, System.Action<T> action,
            EventContextType eventContextType = EventContextType.Scene)
        {
            // The baseEvent argument only selects the bucket by its type; its contents are
            // ignored.
            var eventList = GetEventList(baseEvent, eventContextType);
            // Delegate equality treats the same method on the same target as a duplicate, so a
            // second add is ignored and that listener still runs once per raise.
            if (eventList.Contains(action))
            {
                Debug.LogWarning("Multiple subscribe!");
                return;
            }

            eventList.Add(action);
        }

        public void RemoveListener(T baseEvent, System.Action<T> action,
            EventContextType eventContextType = EventContextType.Scene)
        {
            // The lookup creates empty buckets even when nothing was ever added for this type and
            // context.
            var eventList = GetEventList(baseEvent, eventContextType);
            if (!eventList.Contains(action))
            {
                Debug.LogWarning("Remove unhandled action!");
                return;
            }

            eventList.Remove(action);
        }

        public void RaiseEvent(T eventToRaise)
        {
            Dictionary<EventContextType, List<Action<T>>> eventsDict;
            // A type that was never subscribed returns here without creating any buckets, unlike
            // GetEventList.
            var success = allEventsDictionary.TryGetValue(eventToRaise.GetType(), out eventsDict);
            if (!success)
                return;

            // Contexts run in the order Enum.GetValues yields them, so every listener of one
            // context runs before any listener of the next.
            foreach (EventContextType eventContextType in Enum.GetValues(typeof(EventContextType)))
            {
                List<Action<T>> eventListOfType;
                var tryGetEventList = eventsDict.TryGetValue(eventContextType, out eventListOfType);
                if (!tryGetEventList)
                    continue;
                
                // Count is re-read on each pass, so a listener added during the raise also runs.
                // Removing one at or before this index during the raise shifts the list down, so
                // the same index is read again rather than skipping the next listener.
                for (var index = 0; index < eventListOfType.Count; index++)
                {
                    var eventHandler = eventListOfType[index];
                    eventHandler?.Invoke(eventToRaise);
                    // The bound check keeps the comparison from reading past the end after the
                    // last listener removes itself.
                    if (index < eventListOfType.Count && eventListOfType[index] != eventHandler)
                        index--;
                }
            }
        }

        private List<System.Action<T>> GetEventList(T baseEvent, EventContextType eventContextType)
        {
            Dictionary<EventContextType, List<System.Action<T>>> eventContextTypes;
            if (!allEventsDictionary.TryGetValue(baseEvent.GetType(), out eventContextTypes))
            {
                eventContextTypes = new Dictionary<EventContextType, List<System.Action<T>>>();
                allEventsDictionary.Add(baseEvent.GetType(), eventContextTypes);
            }

            List<System.Action<T>> eventList;
            if (!eventContextTypes.TryGetValue(eventContextType, out eventList))
            {
                eventList = new List<System.Action<T>>();
                eventContextTypes.Add(eventContextType, eventList);
            }

            return eventList;
        }

        /// <summary>
        /// Empties the Scene list for every event type, whichever scene unloaded; the list objects
        /// stay in place, so later AddListener calls reuse them.
        /// </summary>
        private void OnSceneUnload(Scene scene)
        {
            foreach (var events in allEventsDictionary)
            {
                List<System.Action<T>> sceneEvents;
                var sceneDictIsFind = events.Value.TryGetValue(EventContextType.Scene, out sceneEvents);
                if (!sceneDictIsFind) continue;

                sceneEvents.Clear();
            }
        }
    }
}
