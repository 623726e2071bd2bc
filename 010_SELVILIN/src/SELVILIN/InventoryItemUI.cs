/*
 * Shows one InventoryItem on the grid. Init stores the item and fills in its quantity text,
 * sprite, size and anchored position from a per-cell size. Pointer presses are routed by button:
 * left and middle go to their own events, and right goes to submit. The item image's raycast flag
 * can be switched off so that pointers reach what lies beneath it.
 */
using SELVILIN.Extensions;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SELVILIN
{
    public class InventoryItemUI : InventorySelectable
    {
        [SerializeReference]
        private RectTransform _imgTransform;
        [SerializeReference]
        private TMP_Text      _text;
        private InventoryItem _invItem;
        private Image         _image;

        public CustomDelegate.GenericDelegate<GameObject> OnLeftClickEvent;
        public CustomDelegate.GenericDelegate<GameObject> OnMiddleClickEvent;
        public InventoryItem                              InvItem
        {
            get
            {
                return _invItem;
            }
        }
        public void Init(InventoryItem pInvItem, float pXSize, float pYSize)
        {
            _invItem = pInvItem;
            UpdateItemQuantity();
            UpdateItemImage();
            SetPosition(pXSize, pYSize);
        }

        public void UpdateItemQuantity()
        {
            _text.SetText(_invItem.Item.Quantity.ToString());
        }

        public void UpdateItemImage()
        {
            _imgTransform.GetComponent<Image>().sprite = _invItem.Item.Sprite;
        }

        /// <summary>
        /// pSizeX and pSizeY are the size of one cell, and the rect spans the whole footprint with
        /// width and height swapped when rotated, so a rotated 1x2 item with 50-unit cells is 100
        /// wide and 50 high.
        /// </summary>
        public void SetPosition(float pSizeX, float pSizeY)
        {

            if (_invItem.IsRotate)
            {
                // Rotate adds to the image's current angle, so this expects the image to start
                // unrotated.
                _imgTransform.Rotate(0, 0, -90);
                _imgTransform.localPosition = new Vector3(pSizeX * _invItem.Item.SlotSizeY, 0);
                RectTr.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, pSizeX * _invItem.Item.SlotSizeY);
                RectTr.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, pSizeY * _invItem.Item.SlotSizeX);
            }
            else
            {
                Debug.Log($"Size x:{(pSizeX * _invItem.Item.SlotSizeX)} y: {(pSizeY * _invItem.Item.SlotSizeY)}");
                RectTr.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, pSizeX * _invItem.Item.SlotSizeX);
                RectTr.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, pSizeY * _invItem.Item.SlotSizeY);
            }

            // Grid rows grow downward while UI y grows upward, hence the negated y: cell (2,3)
            // with 50-unit cells lands at (100, -150).
            RectTr.anchoredPosition = new Vector3(_invItem.Xposition * pSizeX, _invItem.Yposition * -pSizeY);
            // The image keeps the unrotated footprint size, and once turned it covers the swapped
            // rect.
            _imgTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, pSizeX * _invItem.Item.SlotSizeX);
            _imgTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, pSizeY * _invItem.Item.SlotSizeY);
            Debug.Log("Set position " + RectTr.rect.ToString());
        }

        /// <summary>
        /// Selectable's own press handling is not called here, so a press does not select the item
        /// through Selectable.
        /// </summary>
        public override void OnPointerDown(PointerEventData eventData)
        {
            switch (eventData.button)
            {
                case PointerEventData.InputButton.Left:
                    OnLeftClickEvent?.Invoke(gameObject);
                    break;
                case PointerEventData.InputButton.Middle:
                    OnMiddleClickEvent?.Invoke(gameObject);
                    break;
                case PointerEventData.InputButton.Right:
                    OnSubmit(eventData);
                    break;
                default:
                    Debug.Log("Default case for " + name + ".OnPointerClick");
                    break;
            }
        }
        public void IsImageInteractable(bool pInteractable)
        {
            if (_image == null)
            {
                _image = _imgTransform.GetComponent<Image>();
            }
            _image.raycastTarget = pInteractable;
        }
    }
}
