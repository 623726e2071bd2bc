/*
 * Moves this UI element under one of two containers chosen by a flag, hiding any container left
 * without children, and sets, tints or restores its value text.
 */
using TMPro;
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class RPGSecondaryAttributeLayout : MonoBehaviour
{
    [SerializeField] private Transform _containerConditionTrue;
    [SerializeField] private Transform _containerConditionFalse;
    [SerializeField] private TMP_Text _textValue;
    private RectTransform _rectTransform;
    [SerializeField] private Color _initialColor;

    private void UpdateParentState(Transform pParent)
    {
        pParent.gameObject.SetActive(pParent.childCount > 0);
    }
    
    
    public void ReParent(bool b)
    {
        if(_rectTransform == null)
        {
            _rectTransform = GetComponent<RectTransform>();
        }
        // False keeps local layout values. Both containers are refreshed afterwards, since the
        // element may have left one.
        _rectTransform.SetParent(b ? _containerConditionTrue : _containerConditionFalse, false);
        
        UpdateParentState(_containerConditionTrue);
        UpdateParentState(_containerConditionFalse);
    }

    public void SetValue(string pString)
    {
        _textValue.SetText(pString);
    }

    public void SetColor(Color pColor)
    {
        _textValue.color = pColor;
    }

    public void ResetColor()
    {
        // Restores the inspector-set colour, not whatever the text held before SetColor.
        _textValue.color = _initialColor;
    }
}
