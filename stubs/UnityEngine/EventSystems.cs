// Stand-in for the Unity engine: pointer events and their handler interfaces, written from what the game's code calls.
namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Unlike Unity's, which is built from an EventSystem, this one needs none and holds only a
    /// position and the drag-threshold flag.
    /// </summary>
    public class PointerEventData
    {
        public Vector2 position { get; set; }
        public bool useDragThreshold { get; set; } = true;
    }

    public interface IEventSystemHandler
    {
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IInitializePotentialDragHandler : IEventSystemHandler
    {
        void OnInitializePotentialDrag(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }
}
