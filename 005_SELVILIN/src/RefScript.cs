/*
 * Holds one serialized GameObject reference for the inspector and defines no behaviour of its own.
 */
using UnityEngine;

public class RefScript : MonoBehaviour
{
    #region Variables SerializedField
    [Space(10f)]
    [Header("GameObject ref")]

    [SerializeField] private GameObject _game;
    #endregion Variables SerializedField

    #region Methods
    #endregion Methods
}
