/*
 * Shows one of two GameObjects depending on a selected flag, switching them only when IsSelected
 * actually changes.
 */
using UnityEngine;

public class SelectGameObjectSwiper : MonoBehaviour
{
    #region Variables SerializedField
    [Space(10f)]
    [Header("HEADER")]

    [SerializeField] private GameObject _selectedGo;
    [SerializeField] private GameObject _unselectedGo;
    #endregion Variables SerializedField
    private bool _isSelected;

    #region Properties
    public bool IsSelected
    {
        get { return _isSelected; }
        set
        {
            // _isSelected starts false, so assigning false first does nothing and both objects
            // keep their scene state.
            if (value != _isSelected)
            {
                _selectedGo.SetActive(value);
                _unselectedGo.SetActive(!value);
                _isSelected = value;
            }
        }
    }
    #endregion Properties
    #region Methods
    #endregion Methods
}
