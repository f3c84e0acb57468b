// Part of the headless Unity engine stand-in for this project: pointer data and drag handler interfaces.
namespace UnityEngine.EventSystems
{
    /// <summary>Base of the event handler interfaces.</summary>
    public interface IEventSystemHandler
    {
    }

    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    /// <summary>Where the pointer is (screen pixels).</summary>
    public class PointerEventData
    {
        public Vector2 position { get; set; }
    }
}
