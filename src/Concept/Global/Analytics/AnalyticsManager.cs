/*
 * Turns event types into named events sent to every IAnalyticsAdapter on the same GameObject, and
 * resends chosen events a set number of times. PostResolved must run first: it maps configured
 * events by type, initializes the adapters, and creates two throttled tickers that FixedUpdate
 * advances. A reliable event is sent at once and recorded with a remaining count. Each resend tick
 * queues every recorded event and decrements its count, and each send tick drains at most five
 * queued events. Records whose count reaches zero are removed.
 */
using System.Collections.Generic;
using Brarorix.Concept.Global.Preference;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Global.Analytics
{
    [Singleton]
    public class AnalyticsManager : MonoBehaviour, IPostResolved, IAnalyticsManager
    {
        /// <summary>
        /// Key for reliable records. Equality on type and value makes a repeat of the same pair
        /// reset its count instead of adding a second entry.
        /// </summary>
        private class ReliableContainer
        {
            public AnalyticsEventType AnalyticsEventType;
            public string Value;

            public ReliableContainer(AnalyticsEventType analyticsEventType, string value = "")
            {
                AnalyticsEventType = analyticsEventType;
                Value = value;
            }

            public override bool Equals(object obj)
            {
                if (ReferenceEquals(null, obj)) return false;
                if (ReferenceEquals(this, obj)) return true;
                if (obj.GetType() != GetType()) return false;
                return Equals((ReliableContainer) obj);
            }

            public override int GetHashCode()
            {
                // A null Value hashes as 0, matching string.Equals, which treats two nulls as
                // equal.
                return ((int) AnalyticsEventType * 397) ^ (Value != null ? Value.GetHashCode() : 0);
            }

            public ReliableContainer Copy()
            {
                return new ReliableContainer(AnalyticsEventType, Value);
            }

            private bool Equals(ReliableContainer other)
            {
                return AnalyticsEventType == other.AnalyticsEventType && string.Equals(Value, other.Value);
            }
        }
        /// <summary>
        /// Mutable box, so ReliableResendUpdate can decrement counts while enumerating the
        /// dictionary without writing back to it, which would break the enumeration.
        /// </summary>
        private class Atomic<T>
        {
            public T Value;

            public Atomic(T value)
            {
                Value = value;
            }
        }

        /// <summary>
        /// Period passed to the resend ticker.
        /// </summary>
        [SerializeField] public float RelibleAnalyticsSendDeltaTime;
        /// <summary>
        /// Resends per reliable event. With 3, an event is queued on three resend ticks, its count
        /// goes 2, 1, 0, and it is then removed: four sends in all, counting the first.
        /// </summary>
        [SerializeField] public int AnalyticsReliableSendCount;
        [SerializeField] public AnalyticsEvent[] Events;

        private const float AnalyticsSendDeltaTime = 1;
        /// <summary>
        /// With 12 events queued, three send ticks dequeue 5, 5 and 2.
        /// </summary>
        private const int EventsPerSendCount = 5;

        [SerializeField] [Space(20)] private AnalyticsTimeTrackingHelper timeTrackingHelper;
        [Inject] private IPreferenceManager preferenceManager;

        private IAnalyticsAdapter[] adapters;
        private readonly IDictionary<AnalyticsEventType, AnalyticsEvent> eventDictionary = new Dictionary<AnalyticsEventType, AnalyticsEvent>();
        private SlowUpdateProc reliableResendUpdate;
        private readonly IDictionary<ReliableContainer, Atomic<int>> reliableEvents = new Dictionary<ReliableContainer, Atomic<int>>();
        private readonly IList<ReliableContainer> eventsToDelete = new List<ReliableContainer>();
        private SlowUpdateProc sendrateUpdate;
        /// <summary>
        /// Reused for every lookup to avoid an allocation per call. It is copied before storing,
        /// because a stored reference would change its key on the next call.
        /// </summary>
        private readonly ReliableContainer tempContainer = new ReliableContainer(AnalyticsEventType.Disabled);
        private readonly Queue<ReliableContainer> reliableEventsToSend = new Queue<ReliableContainer>();

        public void PostResolved()
        {
            foreach (var analyticsEvent in Events)
            {
                // Add throws if two configured events share a type.
                eventDictionary.Add(analyticsEvent.Type, analyticsEvent);
            }
            adapters = GetComponents<IAnalyticsAdapter>();
            foreach (var adapter in adapters)
            {
                adapter.Init();
            }
            reliableResendUpdate = new SlowUpdateProc(ReliableResendUpdate, RelibleAnalyticsSendDeltaTime);
            sendrateUpdate = new SlowUpdateProc(SendUpdate, AnalyticsSendDeltaTime);

            if (timeTrackingHelper != null)
            {
                timeTrackingHelper.Init(preferenceManager, this);
            }
            else
            {
                Debug.LogWarningFormat("Warking without time tracking: {0}", this);
            }
        }

        public void SendEvent(AnalyticsEventType type)
        {
            SendEvent(type, string.Empty);
        }

        public void SendEvent(AnalyticsEventType type, string eventValue)
        {
            if (type == AnalyticsEventType.Disabled)
            {
                return;
            }
            // The indexer throws for any enabled type missing from Events.
            var analyticsEvent = eventDictionary[type];
            // Prefix "lvl_" with eventValue "3" sends "lvl_3".
            SendEvent(analyticsEvent.EventName, analyticsEvent.ValueName, analyticsEvent.Value + eventValue);
        }

        public void SendEventReliable(AnalyticsEventType type)
        {
            SendEventReliable(type, string.Empty);
        }

        public void SendEventReliable(AnalyticsEventType type, string eventValue)
        {
            if (type == AnalyticsEventType.Disabled)
            {
                return;
            }
            // The immediate send comes in addition to the queued resends.
            SendEvent(type, eventValue);

            tempContainer.AnalyticsEventType = type;
            tempContainer.Value = eventValue;
            Atomic<int> value;
            if (!reliableEvents.TryGetValue(tempContainer, out value))
            {
                var container = tempContainer.Copy();
                reliableEvents.Add(container, new Atomic<int>(AnalyticsReliableSendCount));
            }
            else
            {
                value.Value = AnalyticsReliableSendCount;
            }
        }

        private void SendUpdate()
        {
            if(reliableEventsToSend == null || reliableEventsToSend.Count <= 0)
                return;
            var eventsCount = Mathf.Min(reliableEventsToSend.Count, EventsPerSendCount);
            for (int i = 0; i < eventsCount; i++)
            {
                ReliableContainer container = reliableEventsToSend.Dequeue();
                SendEvent(container.AnalyticsEventType, container.Value);
            }
        }

        private void ReliableResendUpdate()
        {
            // Removal is done after the loop because removing during enumeration would throw.
            eventsToDelete.Clear();
            foreach (var pair in reliableEvents)
            {
                var container = pair.Key;
                // The same key object can sit in the queue several times if the send tick drains
                // more slowly than the resend tick fills it.
                reliableEventsToSend.Enqueue(pair.Key);
                pair.Value.Value--;
                if (pair.Value.Value <= 0)
                {
                    eventsToDelete.Add(container);
                }
            }

            for (int i = 0; i < eventsToDelete.Count; i++)
            {
                reliableEvents.Remove(eventsToDelete[i]);
            }
        }

        private void SendEvent(string eventName, string valueName, string value)
        {
            // Events configured without a name are dropped silently.
            if (string.IsNullOrEmpty(eventName))
            {
                return;
            }

            // Without a value name, the name-only adapter overload is used and the value is
            // ignored.
            if (string.IsNullOrEmpty(valueName))
            {
                AdaptersBypass((adapter) => adapter.SendEvent(eventName));
                return;

            }

            AdaptersBypass((adapter) => adapter.SendEvent(eventName, valueName, value));
        }

        private void FixedUpdate()
        {
            // The null checks cover ticks that arrive before PostResolved has created the tickers.
            if (reliableResendUpdate != null && reliableEvents.Count > 0)
            {
                reliableResendUpdate.ProceedOnFixedUpdate();
            }

            if (sendrateUpdate != null)
            {
                sendrateUpdate.ProceedOnFixedUpdate();
            }
        }

        /// <summary>
        /// Runs the action on each adapter in the order GetComponents returned them.
        /// </summary>
        private void AdaptersBypass(System.Action<IAnalyticsAdapter> action)
        {
            foreach (var adapter in adapters)
            {
                action(adapter);
            }
        }
    }
}
