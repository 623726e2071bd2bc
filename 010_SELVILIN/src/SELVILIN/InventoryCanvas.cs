using System;
using System.Linq;
using SELVILIN.Async;
using SELVILIN.Extensions;
using SELVILIN.UserInputs;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;

#if UNITY_EDITOR
using UnityEditor;

#endif
namespace SELVILIN
{
    [RequireComponent(typeof(GraphicRaycaster))]
    public abstract class InventoryCanvas : Selectable, IActiveGoTrigger, ICancelHandler
    {
        [SerializeField]
        protected InventoryUI _characterInventoryUI;
        [SerializeField]
        private InventoryUI   _worldInventoryUI;
        [SerializeField]
        private Transform     _worldInventoryParent;
        [SerializeField]
        private EventSystem   _eventSystem;
        [SerializeField]
        private SquareSelectionCursor _cursor;

        private InventoryUI _worldInventory => _worldInventoryUI;

        protected      InventoryItemUI _selectedItem;
        private        Vector2         _itemStartPosition = Vector2.zero;
        private        InventorySlot[] _movingItemStartingSlots;
        protected const string FAST_ACTION_1   = "FastAction1";
        protected const string FAST_ACTION_2   = "FastAction2";
        protected const string PREVIOUS_PAGE   = "PreviousPage";
        protected const string NEXT_PAGE       = "NextPage";

        public CustomDelegate.GenericDelegate<InventoryItemUI> OnItemSubmit;
        public abstract void                                   Consume(InventoryItemUI pItemUI);

        public Action<bool> ActiveTrigger { get; set; }
        protected override void OnEnable()
        {
            base.OnEnable();
            OnActive();
            AddListeners(_characterInventoryUI);
            AddListeners(_worldInventoryUI);
            AddInputsListeners();
            ShowInventories(true);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            OnDeactive();
            RemoveListeners(_characterInventoryUI);
            RemoveListeners(_worldInventoryUI);
            RemoveInputsListeners();
        }

        protected virtual void AddInputsListeners()
        {
            if (UserInputController.Instance != null)
            {
                UserInputController.Instance.AddAction(FAST_ACTION_1, FastAction1);
                UserInputController.Instance.AddAction(FAST_ACTION_2, FastAction2);

                UserInputController.Instance.AddAction(PREVIOUS_PAGE, OnPreviousPage);
                UserInputController.Instance.AddAction(NEXT_PAGE, OnNextPage);
                UserInputController.Instance.Input.onControlsChanged += OnControlsChanged;
            }
        }

        protected virtual void RemoveInputsListeners()
        {
            if (UserInputController.Instance != null && UserInputController.Instance.Input != null)
            {
                UserInputController.Instance.RemoveAction(FAST_ACTION_1, FastAction1);
                UserInputController.Instance.RemoveAction(FAST_ACTION_2, FastAction2);

                UserInputController.Instance.RemoveAction(PREVIOUS_PAGE, OnPreviousPage);
                UserInputController.Instance.RemoveAction(NEXT_PAGE, OnNextPage);
                UserInputController.Instance.Input.onControlsChanged -= OnControlsChanged;
            }
        }

        protected virtual void AddListeners(InventoryUI pInventory)
        {
            if (pInventory == null)
            {
                return;
            }
            pInventory.OnSelected    += SelectAction;
            pInventory.OnSubmit      += SubmitAction;
            pInventory.OnCancel      += CancelAction;
            pInventory.OnEnter       += EnterAction;
            pInventory.OnLeftClick   += (FastAction2);
            pInventory.OnMiddleClick += (FastAction1);
        }

        protected virtual void RemoveListeners(InventoryUI pInventory)
        {
            if (pInventory == null)
            {
                return;
            }
            pInventory.OnSelected    -= SelectAction;
            pInventory.OnSubmit      -= SubmitAction;
            pInventory.OnCancel      -= CancelAction;
            pInventory.OnEnter       -= EnterAction;
            pInventory.OnLeftClick   -= (FastAction2);
            pInventory.OnMiddleClick -= (FastAction1);
        }

        private void UpdateNavigation()
        {
            _characterInventoryUI.UpdateNavigation();
            if (_worldInventory != null)
            {
                _worldInventory.UpdateNavigation();
            }
        }

        private void CancelMove()
        {
            if (_selectedItem == null)
            {
                Debug.LogError("No Item to cancel move for.");
                return;
            }
            _selectedItem.RectTr.anchoredPosition = _itemStartPosition;

            _selectedItem.InvItem.ChangeOccupySlots(_movingItemStartingSlots);
            ResetNavigation(_selectedItem);
        }

        private void EndMove(InventorySelectable pSelectable)
        {
            InventorySlot[] lSlotsFound = FindSlotsAtDestination(_selectedItem, pSelectable);

            if (lSlotsFound == null)
            {
                return;
            }

            InventoryItemUI lDestinationItemUi = pSelectable as InventoryItemUI;
            if (lDestinationItemUi != null)
            {
                if (lDestinationItemUi.InvItem.Item.Equals(_selectedItem.InvItem.Item))
                {
                    if (lDestinationItemUi.InvItem.Item.Add(_selectedItem.InvItem.Item, _selectedItem.InvItem.Item.Quantity) == 0)
                    {
                        return;
                    }
                    lDestinationItemUi.UpdateItemQuantity();
                    _selectedItem.UpdateItemQuantity();
                    if (_selectedItem.InvItem.Item.Quantity > 0)
                    {
                        Debug.Log($"Cannot stack entirely, {_selectedItem.InvItem.Item.Quantity} left");
                        return;
                    }
                    Debug.Log("Item stacked, destruction incoming");

                    _selectedItem.GetComponentInParent<InventoryUI>().RemoveItem(_selectedItem.InvItem);
                    ResetNavigation(lDestinationItemUi);
                    return;
                }
                lDestinationItemUi.RectTr.anchoredPosition = this._itemStartPosition;
                lDestinationItemUi.InvItem.ChangeOccupySlots(_movingItemStartingSlots);
            }
            _selectedItem.InvItem.ChangeOccupySlots(lSlotsFound);
            ResetNavigation(_selectedItem);
        }

        private void ResetNavigation(InventoryItemUI pSelectItem)
        {
            pSelectItem.IsImageInteractable(true);
            ResetNavigation((Selectable)pSelectItem);
        }

        private void ResetNavigation(Selectable pSelectable)
        {
            _selectedItem      = null;
            _itemStartPosition = Vector2.zero;

            _movingItemStartingSlots = null;
            UpdateNavigation();

            SelectNextFrame(pSelectable);
        }

        private InventorySlot[] FindSlotsAtDestination(InventoryItemUI pMovingItem, InventorySelectable pDestination)
        {
            Vector2       lCoordinates    = GetCoordinates(pDestination);
            Vector2[]     lDesiredSlots   = pMovingItem.InvItem.GetSlotPositions((int)lCoordinates.x, (int)lCoordinates.y);
            InventorySlot[] lFoundSlots   = new InventorySlot[lDesiredSlots.Length];
            InventoryUI     lInventoryUI  = pDestination.GetComponentInParent<InventoryUI>();
            for (int i = 0; i < lDesiredSlots.Length; i++)
            {
                lFoundSlots[i] = lInventoryUI.GetSlot((int)lDesiredSlots[i].x, (int)lDesiredSlots[i].y);
                if (lFoundSlots[i] == null)
                {
                    lFoundSlots = null;
                    break;
                }
            }
            return lFoundSlots;
        }

        private Vector2  GetCoordinates(InventorySelectable pSelectable)
        {
            Vector2 lVector = Vector2.down;

            if (pSelectable is InventoryItemUI itemUI)
            {
                lVector = new Vector2(itemUI.InvItem.Xposition, itemUI.InvItem.Yposition);
            }
            else if (pSelectable is InventorySlotUI slotUI)
            {
                lVector = new Vector2(slotUI.Slot.XPosition, slotUI.Slot.YPosition);
            }
            else
            {
                Debug.LogError($"{pSelectable.GetType()} is unexpected");
            }
            return lVector;
        }

        private void SetCursorToSelectable(Selectable pSelectable)
        {
            if (pSelectable == null)
            {
                SetCursor(null);
                return;
            }
            SetCursor(pSelectable.GetComponent<RectTransform>());
            if (_selectedItem == null)
            {
                _cursor.SetNormalColor();
                return;
            }
            _cursor.SetCanMoveColor();
        }

        private void SetCursor(RectTransform pParent)
        {
            _cursor.Select(pParent);
        }

        private void OnPreviousPage(InputAction.CallbackContext ctx)
        {
            Debug.Log("OnPreviousPage");
            if (_worldInventory == null)
            {
                return;
            }
            _characterInventoryUI.First.Select();
        }

        private void OnNextPage(InputAction.CallbackContext ctx)
        {
            Debug.Log("OnNextPage");
            if (_worldInventory == null)
            {
                return;
            }
            _worldInventoryUI.First.Select();
        }

        private void ShowInventories(bool pShow)
        {
            if (_characterInventoryUI == null)
            {
                return;
            }

            InventoryItemUI lItemToShow = _characterInventoryUI.Show(pShow);

            if (_worldInventory != null)
            {
                InventoryItemUI lItem = null;
                lItem      = _worldInventory.Show(pShow);
                if (lItem != null)
                {
                    lItemToShow = lItem;
                }
            }

            if (lItemToShow != null)
            {
                LogManager.Gameplay.Log($"Inventory open {lItemToShow}");
                SelectNextFrame(lItemToShow);
            }
            else if (pShow)
            {
                Select();
            }
        }

        private async void SelectNextFrame(Selectable pSelectable)
        {
            for (int i = 0; i < 2; i++)
            {
                await AsyncUtility.WaitForEndOfFrame;
            }
            pSelectable.Select();
        }

        protected void FastAction1(InputAction.CallbackContext ctx)
        {
           FastAction1(_eventSystem.currentSelectedGameObject);
        }
        protected void FastAction2(InputAction.CallbackContext ctx)
        {
            FastAction2(_eventSystem.currentSelectedGameObject);
        }

        protected void FastAction1(GameObject pTarget)
        {
            if (_selectedItem != null)
            {
                return;
            }
            Debug.Log($"{FAST_ACTION_1},{pTarget.GetType()}");

            InventoryItemUI lItemUI = pTarget.GetComponent<InventoryItemUI>();
            if (lItemUI == null)
            {
                return;
            }
            Consume(lItemUI);
        }

        protected void FastAction2(GameObject pTarget)
        {
            if (_selectedItem != null)
            {
                return;
            }
            Debug.Log($"{FAST_ACTION_2},{pTarget.GetType()}");

            InventoryItemUI lItemUI = pTarget.GetComponent<InventoryItemUI>();
            if (lItemUI != null)
            {
                StartMove(lItemUI);
            }
        }

        protected virtual void SelectAction(InventorySelectable pSelectable)
        {
            SetCursorToSelectable(pSelectable);
            if (_selectedItem != null)
            {
                _selectedItem.RectTr.anchoredPosition = pSelectable.RectTr.anchoredPosition;
            }
        }

        private void SubmitAction(InventorySelectable pSelectable)
        {
            if (_selectedItem != null)
            {
                if (pSelectable == _selectedItem)
                {
                    return;
                }
                EndMove(pSelectable);
            }
            else if (pSelectable is InventoryItemUI lInventoryItem)
            {
                DisplayPieMenu(lInventoryItem);
            }
        }

        private void EnterAction(InventorySelectable pSelectable)
        {
            if (_selectedItem == null || _selectedItem != pSelectable)
            {
                SelectAction(pSelectable);
            }
        }

        public void OnActive()
        {
            ActiveTrigger?.Invoke(true);
        }

        public void OnDeactive()
        {
            ActiveTrigger?.Invoke(false);
        }

        private void DisplayPieMenu(InventoryItemUI pItemUI)
        {
           OnItemSubmit?.Invoke(pItemUI);
        }

        protected void OnControlsChanged(PlayerInput pPlayerInput)
        {
            if (_selectedItem != null)
            {
                CancelMove();
            }
        }

        public void CancelAction(InventorySelectable pSelectable)
        {
            if (_selectedItem == null)
            {
                CancelAction();
                return;
            }
            CancelMove();
        }


        public void CancelAction()
        {
            ShowInventories(false);
            gameObject.SetActive(false);
            AudioManager.Instance.PlayCloseFrame();
        }

        public void OnCancel(BaseEventData eventData)
        {
            CancelAction();
        }

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);

            Debug.Log($"{nameof(InventoryCanvas)}:{nameof(OnSelect)}:{name}");

            SelectNextFrame(_characterInventoryUI.GetSlotUI(0, 0));
        }

        public void Show()
        {
            gameObject.SetActive(true);
            AudioManager.Instance.PlayOpenFrame();
        }

        public void Drop(InventoryItemUI pItemUI)
        {
            InventoryUI lParentInventory = pItemUI.GetComponentInParent<InventoryUI>();
            if (lParentInventory?.RemoveXUnitsOfItem(pItemUI.InvItem,1 ) ?? false)
            {
                ResetNavigation(lParentInventory.First);
            }
            else if(lParentInventory != null)
            {
                pItemUI.UpdateItemQuantity();
            }
        }

        public void StartMove(InventoryItemUI pItemUI)
        {
            _selectedItem            = pItemUI;
            _itemStartPosition       = _selectedItem.RectTr.anchoredPosition;
            _movingItemStartingSlots = _selectedItem.InvItem.Occupy;
            _selectedItem.InvItem.RemoveOccupySlots();

            _selectedItem.RectTr.SetAsLastSibling();
            _selectedItem.IsImageInteractable(false);
            UpdateNavigation();
        }
    }

}
