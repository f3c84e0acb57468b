// Part of the headless Unity engine stand-in for this project: pointer data and drag handler interfaces.
namespace UnityEngine.EventSystems
{
    public interface IBeginDragHandler
    {
    }

    public interface IDragHandler
    {
    }

    public interface IEndDragHandler
    {
    }

    public class PointerEventData
    {
        public Vector2 position { get; }
    }
}
