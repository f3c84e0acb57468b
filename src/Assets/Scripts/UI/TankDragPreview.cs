/*
 * Forwards pointer drags on this UI element to the TankPreview singleton as horizontal rotation.
 * It passes the press x and the current x on every drag event and again when the drag ends.
 */
using Assets.Scripts.Framework;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.UI {
    public class TankDragPreview : MonoBehaviour , IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        private Vector2 m_StartingPosition;
        private TankPreview _tankPreview;

        /// <summary>
        /// Fetched lazily on first use and re-fetched if the cached reference becomes null.
        /// </summary>
        public TankPreview Preview {
            get {
                if(_tankPreview == null)
                    _tankPreview = Singleton<TankPreview>.Instance;
                return _tankPreview;
            }
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            // Only the starting point is stored; each later event measures from it rather than
            // from the previous frame.
            m_StartingPosition = eventData.position;
            Preview.BeginDrag();
        }

        public void OnDrag(PointerEventData eventData)
        {
            Preview.DragRotation(m_StartingPosition.x, eventData.position.x);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            Preview.EndDrag(m_StartingPosition.x, eventData.position.x);
        }
    }
}
