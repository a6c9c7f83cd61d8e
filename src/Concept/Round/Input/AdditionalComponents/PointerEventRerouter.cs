/*
 * Forwards Unity drag events that reach this GameObject to another component set in the inspector.
 * Awake casts that receiver once to each of the three drag interfaces. Each handler then forwards
 * only if its cast succeeded, so a receiver that implements only some of the interfaces gets only
 * those events.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Brarorix.Concept.Round.Input.AdditionalComponents
{
    public class PointerEventRerouter : MonoBehaviour, IDragHandler, IEndDragHandler, IInitializePotentialDragHandler
    {
        [SerializeField]
        private Component eventReciever;

        private IDragHandler dragHandler;
        private IEndDragHandler endDragHandler;
        private IInitializePotentialDragHandler initializePotentialDragHandler;

        private void Awake()
        {
            // With no receiver assigned, all three handler fields stay null and every event is
            // silently dropped.
            if (eventReciever == null)
            {
                return;
            }

            dragHandler = eventReciever as IDragHandler;
            endDragHandler = eventReciever as IEndDragHandler;
            initializePotentialDragHandler = eventReciever as IInitializePotentialDragHandler;
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (dragHandler != null)
            {
                dragHandler.OnDrag(eventData);
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (endDragHandler != null)
            {
                endDragHandler.OnEndDrag(eventData);
            }
        }

        public void OnInitializePotentialDrag(PointerEventData eventData)
        {
            if (initializePotentialDragHandler != null)
            {
                initializePotentialDragHandler.OnInitializePotentialDrag(eventData);
            }
        }
    }
}
