/*
 * Swaps an Image between a selected and an unselected sprite as IsSelected changes; InvertValue
 * flips the current state.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectSpriteSwiper : MonoBehaviour
{
    #region Variables SerializedField
    [Space(10f)]
    [Header("HEADER")]

    [SerializeField] private Sprite _selectedSprite;
    [SerializeField] private Sprite _unselectedSprite;
    [SerializeField] private Image _image;
    #endregion Variables SerializedField
    private bool _isSelected;

    #region Properties
    public bool IsSelected
    {
        get { return _isSelected; }
        set
        {
            // Unchanged values are ignored, so the image keeps its inspector sprite until the
            // first real change from the initial false.
            if (value != _isSelected)
            {
                _image.sprite = value ? _selectedSprite : _unselectedSprite;
                _isSelected = value;
            }
        }
    }
    #endregion Properties
    #region Methods
    public void InvertValue()
    {
        IsSelected = !_isSelected;
    }
    #endregion Methods
}
