/*
 * Serves game settings as bool, double or long parsed from strings, taking the value the
 * remote-config service sent when there is one and the inspector default otherwise. PostResolved
 * builds the event controller and starts the fetch coroutine; once the service answers, each key
 * that matches a parameter name is stored and listeners get one load event. Reads made before that
 * answer see the defaults.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Brarorix.Concept.Common;
using Brarorix.Concept.Global.LoadScene;
using Brarorix.Injectro.Core;
using Services;
using UnityEngine;

namespace Brarorix.Concept.Global.RemoteConfig
{
    /// <summary>
    /// Game settings from the remote-config service. Until its values arrive, and for a parameter it
    /// does not send, each parameter has its default from the settings; listeners hear when values
    /// arrive.
    /// </summary>
    [Singleton]
    public class RemoteConfigManager : MonoBehaviour, IRemoteConfigManager, IPostResolved
    {
        /// <summary>
        /// Every parameter read without a fetched value needs an entry here, or First in GetValue
        /// throws.
        /// </summary>
        [SerializeField] private RemoteConfigDefault[] defaults;

        [Inject] private ILoadSceneManager loadSceneManager;

        private readonly Dictionary<RemoteConfigParameterName, string> fetchedValues = new Dictionary<RemoteConfigParameterName, string>();
        private EventController<OnLoadRemoteConfigEvent> eventController;

        public void PostResolved()
        {
            eventController = new EventController<OnLoadRemoteConfigEvent>(loadSceneManager);
            StartCoroutine(Fetch());
        }

        public bool GetBoolValue(RemoteConfigParameterName parameterName)
        {
            // bool.Parse takes True or False in any letter case and throws on any other text.
            return bool.Parse(GetValue(parameterName));
        }

        public double GetDoubleValue(RemoteConfigParameterName parameterName)
        {
            // Invariant culture reads 1.5 as one and a half whatever the device's locale.
            return double.Parse(GetValue(parameterName), CultureInfo.InvariantCulture);
        }

        public long GetLongValue(RemoteConfigParameterName parameterName)
        {
            return long.Parse(GetValue(parameterName), CultureInfo.InvariantCulture);
        }

        public void AddListener(OnLoadRemoteConfigEvent baseEvent, Action<OnLoadRemoteConfigEvent> action,
            EventContextType eventContextType = EventContextType.Scene)
        {
            eventController.AddListener(baseEvent, action, eventContextType);
        }

        public void RemoveListener(OnLoadRemoteConfigEvent baseEvent, Action<OnLoadRemoteConfigEvent> action,
            EventContextType eventContextType = EventContextType.Scene)
        {
            eventController.RemoveListener(baseEvent, action, eventContextType);
        }

        private string GetValue(RemoteConfigParameterName parameterName)
        {
            if (fetchedValues.TryGetValue(parameterName, out var value))
            {
                return value;
            }

            return defaults.First(d => d.Parameter == parameterName).Value;
        }

        /// <summary>
        /// Waits for the service's answer without blocking the frame, then takes the values it
        /// names.
        /// </summary>
        private IEnumerator Fetch()
        {
            var fetching = RemoteConfigService.FetchAsync();
            // Polled once per frame, so the main thread keeps running while the task is pending.
            while (!fetching.IsCompleted)
            {
                yield return null;
            }

            foreach (var pair in fetching.Result)
            {
                // Keys naming no parameter are skipped; this TryParse is case-sensitive, so
                // mobHealth would not match MobHealth.
                if (Enum.TryParse(pair.Key, out RemoteConfigParameterName parameterName))
                {
                    fetchedValues[parameterName] = pair.Value;
                }
            }

            // Raised even when no key matched, so listeners may find every value unchanged.
            eventController.RaiseEvent(new OnLoadRemoteConfigEvent());
        }
    }
}
