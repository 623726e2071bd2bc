using UnityEngine;
using UnityEngine.InputSystem;
using System.Threading.Tasks;
using UnityEngine.EventSystems;
using System.Collections.Generic;

namespace SELVILIN
{
    public abstract class ChooseYourCharacter<T, I, U> : BaseChooseYourCharacter
    where T : BaseCharacterChoose, I
    where I : ICharacterInfo
    where U : BaseCharacterInfoFrame<I>
    {
        /// <summary>
        /// Layers tested by the mouse physics raycast.
        /// </summary>
        [SerializeField] private LayerMask _characterMask;

        [SerializeField] protected U _characterInfoFrame;
        [SerializeField] protected GameObject _confirmCharacterFrame;
        [SerializeField] protected T[] _characters;
        [SerializeField] protected UnityEngine.UI.GraphicRaycaster _raycaster;
        /// <summary>
        /// Index into _characters of the character that gets focus by default.
        /// </summary>
        [SerializeField] protected int _defaultSelectedIndex;
        /// <summary>
        /// Last character under the mouse, so the selection changes only when the pointer moves
        /// onto a different one.
        /// </summary>
        private GameObject _currentHoveredObject;
        protected T _currentSelectedCharacter;
        private float _infoFrameHorizontalMargin;
        private float _infoFrameWidht;
        private float _canvasWidht;


        /// <summary>
        /// The setter casts with as, so a value not of type T is stored as null.
        /// </summary>
        public override BaseCharacterChoose CurrentSelectedCharacter { get => _currentSelectedCharacter; protected set => _currentSelectedCharacter = value as T; }
        public override GameObject DefaultSelectedCharacter { get => _characters[_defaultSelectedIndex].Controller.gameObject; }

        /// <summary>
        /// Runs before the base Start, so every CharacterSelectable is initialised before focus is
        /// first set. The frame's starting x position is kept as the margin.
        /// </summary>
        protected void Awake()
        {
            for (int i = 0; i < _characters.Length; i++)
            {
                _characters[i].Controller.GetComponent<CharacterSelectable>().Init(this);
            }

            var lFrameRect = _characterInfoFrame.GetComponent<RectTransform>();
            _infoFrameHorizontalMargin = lFrameRect.anchoredPosition.x;
            _infoFrameWidht = lFrameRect.rect.width;
            _canvasWidht = lFrameRect.parent.GetComponent<RectTransform>().rect.width;
        }

        /// <summary>
        /// Only a connected and enabled mouse drives the hover logic.
        /// </summary>
        private void Update()
        {
            if (Mouse.current != null && Mouse.current.enabled)
            {
                RaycastInput(Mouse.current.position.ReadValue(), Mouse.current.leftButton.wasPressedThisFrame);
            }
        }

        private void RaycastInput(Vector2 pInputPosition, bool pWasPressedThisFrame)
        {
            List<RaycastResult> lRaycastResult = new List<RaycastResult>();
            PointerEventData lPointerEventData = new PointerEventData(null)
            {
                position = pInputPosition,
            };
            _raycaster.Raycast(lPointerEventData, lRaycastResult);

            // Any UI hit under the pointer stops the world raycast, so buttons over the scene
            // don't hover characters.
            if (lRaycastResult.Count > 0)
            {
                return;
            }

            // Reaches at most 100 units and includes trigger colliders, which the characters'
            // BoxColliders may be.
            if (Physics.Raycast(_camera.ScreenPointToRay(pInputPosition), out RaycastHit lRaycastHit, 100, _characterMask, QueryTriggerInteraction.Collide))
            {
                // CharacterController components are colliders too; a hit on one leaves hover
                // unchanged.
                if (lRaycastHit.collider is CharacterController)
                {
                    return;
                }
                if (lRaycastHit.collider.gameObject.TryGetComponent(out BaseCharacterController lCharacterController))
                {
                    if (_currentHoveredObject != lCharacterController.gameObject)
                    {
                        _eventSystem.SetSelectedGameObject(lCharacterController.gameObject, new PointerEventData(_eventSystem));
                        _currentHoveredObject = lCharacterController.gameObject;
                    }
                    if (pWasPressedThisFrame)
                    {
                        // A click sends submit to the character, so it goes through
                        // CharacterSelectable.OnSubmit and its checks.
                        ExecuteEvents.Execute(lCharacterController.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.submitHandler);
                    }

                    // CharacterChoose returns null for a controller not in _characters, and the
                    // cast lets that null through to the hook.
                    OnCharacterHoover((T)CharacterChoose(lCharacterController));
                }
            }
            else
            {
                // Leaving all characters clears the selection once, which runs OnDeselect on the
                // last hovered character.
                if (_currentHoveredObject != null)
                {
                    _eventSystem.SetSelectedGameObject(null, new PointerEventData(_eventSystem));
                    _currentHoveredObject = null;
                }
            }
                
        }

        protected override void OnCharacterHoover<T1>(T1 pChar)
        {
        }

        protected override BaseCharacterController CharacterController(int pIndex)
        {
            return _characters[pIndex].Controller;
        }

        protected override BaseCharacterChoose CharacterChoose(int pIndex)
        {
            return _characters[pIndex];
        }

        /// <summary>
        /// Linear search returning the first match, or null if no entry has this controller.
        /// </summary>
        protected override BaseCharacterChoose CharacterChoose(BaseCharacterController pCharacter)
        {
            for (int i = 0; i < _characters.Length; i++)
            {
                if (_characters[i].Controller == pCharacter)
                {
                    return (_characters[i]);
                }
            }

            return null;
        }

        /// <summary>
        /// Completes synchronously and moves focus onto the confirm button, so gamepad submit
        /// confirms next.
        /// </summary>
        protected override Task DisplayConfirmCharacter()
        {
            _confirmCharacterFrame.SetActive(true);
            _eventSystem.SetSelectedGameObject(_confirmBtnSelectable.gameObject);

            return Task.CompletedTask;
        }

        protected override Task HideConfirmCharacter()
        {
            _confirmCharacterFrame.SetActive(false);

            return Task.CompletedTask;
        }

        /// <summary>
        /// A character right of the camera (negative difference) puts the frame at x = margin;
        /// otherwise x = canvas width − margin − frame width. For example, with a canvas of 1920, a
        /// margin of 40 and a frame of 500, the two positions are 40 and 1380.
        /// </summary>
        public override Task DisplayCharacterInfo(BaseCharacterController pCharacter)
        {
            T lChar = (T)CharacterChoose(pCharacter);

            var lFrameRect = _characterInfoFrame.GetComponent<RectTransform>();
            lFrameRect.anchoredPosition = new Vector2(_camera.transform.position.x - pCharacter.transform.position.x < 0
                ? _infoFrameHorizontalMargin
                : _canvasWidht - _infoFrameHorizontalMargin - _infoFrameWidht, 0);
            _characterInfoFrame.Display(lChar);

            return Task.CompletedTask;
        }

        public override Task HideCharacterInfo()
        {
            _characterInfoFrame.Hide();

            return Task.CompletedTask;
        }
    }
}
