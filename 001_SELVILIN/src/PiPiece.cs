using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

/// <summary>
/// One slice of a PiUI menu: an Image filled radially, clockwise from its top, over the slice's
/// angle (fillAmount) and turned by its z rotation, with an icon at child 0 and a label at child 1.
/// The menu calls ManualUpdate every frame; the slice then follows the pointer, highlights while
/// the pointer is over it and invokes onSlicePressed on a left click.
/// </summary>
public class PiPiece : MonoBehaviour
{
    private PiUI _parent;
    private PiUI.PiData _data;
    private Image _image;
    private float _innerRadius;
    private float _outerRadius;
    private bool _isOver;

    public void SetData(PiUI.PiData pData, float pInnerRadius, float pOuterRadius, PiUI pParent)
    {
        _data = pData;
        _parent = pParent;
        _image = GetComponent<Image>();
        SetRadius(pInnerRadius, pOuterRadius);

        if (transform.childCount > 1)
        {
            transform.GetChild(0).GetComponent<Image>().sprite = pData.icon;
            transform.GetChild(1).GetComponent<TMPro.TextMeshProUGUI>().text = pData.sliceLabel;
        }

        _image.color = pData.isInteractable ? pData.nonHighlightedColor : pData.disabledColor;
    }

    /// <summary>
    /// The pointer counts as over the slice between the two radii, in screen units.
    /// </summary>
    public void SetRadius(float pInnerRadius, float pOuterRadius)
    {
        _innerRadius = pInnerRadius;
        _outerRadius = pOuterRadius;
        _image.rectTransform.sizeDelta = Vector2.one * pOuterRadius * 2;
    }

    public void ManualUpdate()
    {
        Vector2 lFromCentre = Mouse.current.position.value - (Vector2)transform.position;
        float lDistance = lFromCentre.magnitude;
        bool lInRing = lDistance >= _innerRadius && lDistance <= _outerRadius;

        if (lInRing)
        {
            _parent.overMenu = true;
        }

        // Degrees swept clockwise from the slice's top (90 + z) to the pointer.
        float lPointerAngle = Mathf.Atan2(lFromCentre.y, lFromCentre.x) * Mathf.Rad2Deg;
        float lSweep = ((90f + transform.eulerAngles.z - lPointerAngle) % 360f + 360f) % 360f;
        bool lIsOver = lInRing && lSweep < _image.fillAmount * 360f;

        if (lIsOver != _isOver)
        {
            _isOver = lIsOver;

            if (_data.hoverFunctions)
            {
                (lIsOver ? _data.onHoverEnter : _data.onHoverExit)?.Invoke();
            }
        }

        bool lUsable = lIsOver && _data.isInteractable && _parent.interactable;
        _image.color = !_data.isInteractable ? _data.disabledColor : lUsable ? _data.highlightedColor : _data.nonHighlightedColor;
        transform.localScale = Vector3.one * (lUsable ? _parent.hoverScale : 1f);

        if (lUsable && Mouse.current.leftButton.wasPressedThisFrame)
        {
            _data.onSlicePressed?.Invoke();
        }
    }
}
