/*
 * Moves an on-screen stick image inside its parent UI rectangle as a pointer presses, drags and
 * releases, and reports the stick's offset scaled by the movement range. Init must run first to
 * cache the stick and parent rectangles and the resting position. The pointer handlers then feed
 * MoveStick, which clamps the offset, places the stick and raises OnMove, while release returns
 * the stick to rest and raises OnCancelMove.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;

namespace SELVILIN.UserInputs
{
    public class ScreenJoystick : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
    {
        public enum Behaviour
        {
            RelativePositionWithStaticOrigin,
            ExactPositionWithStaticOrigin
        }

        /// <summary>
        /// Largest distance, in the parent's local units, that the stick may sit from rest; it is
        /// also the divisor for the reported vector, so an offset equal to it reports length 1.
        /// </summary>
        [FormerlySerializedAs("movementRange")]
        [SerializeField]
        [Min(0)]
        private float m_MovementRange = 50;

        public System.Action OnCancelMove;
        public System.Action<Vector2> OnMove;



        [Tooltip("Choose how the onscreen stick will move relative to it's origin and the press position.\n\nRelativePositionWithStaticOrigin: The control's center of origin is fixed. The control will begin un-actuated at it's centered position and then move relative to the pointer or finger motion.\n\nExactPositionWithStaticOrigin: The control's center of origin is fixed. The stick will immediately jump to the exact position of the click or touch and begin tracking motion from there.\n\nExactPositionWithDynamicOrigin: The control's center of origin is determined by the initial press position. The stick will begin un-actuated at this center position and then track the current pointer or finger position.")]
        [SerializeField]
        private Behaviour m_Behaviour;

        private RectTransform _rectTransform;
        private RectTransform _rectTransformParent;

        private Vector3 m_StartPos;

        /// <summary>
        /// Press point in the parent's local space; relative mode measures drag offsets from it.
        /// </summary>
        private Vector2 m_PointerDownPos;

        public void OnPointerDown(PointerEventData eventData)
        {
            switch (m_Behaviour)
            {
                // The stick stays at rest on press and moves only once a drag carries the pointer
                // away from this point.
                case Behaviour.RelativePositionWithStaticOrigin:
                {
                    RectTransformUtility.ScreenPointToLocalPointInRectangle(_rectTransformParent, eventData.position,
                        eventData.pressEventCamera, out m_PointerDownPos);
                    break;
                }
                case Behaviour.ExactPositionWithStaticOrigin:
                {
                    RectTransformUtility.ScreenPointToLocalPointInRectangle(_rectTransformParent, eventData.position,
                        eventData.pressEventCamera, out m_PointerDownPos);
                    // Exact mode jumps the stick to the pressed point at once instead of waiting
                    // for the first drag.
                    MoveStick(eventData.position, eventData.pressEventCamera);
                    break;
                }
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            MoveStick(eventData.position, eventData.pressEventCamera);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            ResetStickPosition();
            OnCancelMove();
        }


        public void ResetStickPosition()
        {
            // Also moves the press point back to rest, so a MoveStick without a new press measures
            // from the centre.
            _rectTransform.anchoredPosition = m_PointerDownPos = m_StartPos;
        }

        public void Init()
        {
            _rectTransform = (RectTransform)transform;
            // Starts the search at the parent so the stick's own RectTransform is not returned;
            // true includes inactive objects.
            _rectTransformParent = transform.parent.GetComponentInParent<RectTransform>(true);
            m_StartPos = _rectTransform.anchoredPosition;
        }

        private void MoveStick(Vector2 pointerPosition, Camera uiCamera)
        {
            if (_rectTransformParent == null)
            {
                Debug.LogError("OnScreenStick needs to be attached as a child to a UI Canvas to function properly.");
                return;
            }

            RectTransformUtility.ScreenPointToLocalPointInRectangle(_rectTransformParent, pointerPosition, uiCamera,
                out var position);
            var delta = position - m_PointerDownPos;

            switch (behaviour)
            {
                case Behaviour.RelativePositionWithStaticOrigin:
                {
                    // Example with range 50: a drag of (60, 80) from the press point has length
                    // 100 and is clamped to (30, 40).
                    delta = Vector2.ClampMagnitude(delta, movementRange);
                    _rectTransform.anchoredPosition = m_StartPos + (Vector3)delta;
                    break;
                }

                case Behaviour.ExactPositionWithStaticOrigin:
                {
                    // Measured from the resting centre, so the stick follows the pointer itself
                    // rather than its travel since the press.
                    delta = position - (Vector2)m_StartPos;
                    delta = Vector2.ClampMagnitude(delta, movementRange);
                    _rectTransform.anchoredPosition = m_StartPos + (Vector3)delta;
                    break;
                }
            }

            // Divides by the range, so the clamped (30, 40) reports (0.6, 0.8) and no reported
            // vector is longer than 1.
            var newPos = new Vector2(delta.x / movementRange, delta.y / movementRange);
            OnMove(newPos);
        }

        public float movementRange
        {
            get => m_MovementRange;
            set => m_MovementRange = value;
        }

        public Behaviour behaviour
        {
            get => m_Behaviour;
            set => m_Behaviour = value;
        }
    }
}
