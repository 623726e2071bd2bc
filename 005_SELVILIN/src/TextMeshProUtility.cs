/*
 * Writes numbers into a serialized TextMeshProUGUI, for use as UI event targets.
 */
using TMPro;
using UnityEngine;

public class TextMeshProUtility : MonoBehaviour
{
    #region Variables SerializedField
    [Header("GameObject ref")]

    [SerializeField] private TextMeshProUGUI _text;
    #endregion Variables SerializedField

    #region MonoMethods
    public void PrintPercentValue(float pValue)
    {
        // A fraction becomes a whole percentage without a sign, so 0.456 prints as 46.
        _text.SetText(Mathf.RoundToInt(pValue * 100).ToString());
    }

    public void PrintValue(int pValue)
    {
        _text.SetText(pValue.ToString());
    }

    public void PrintValue(float pValue)
    {
        _text.SetText(pValue.ToString());
    }
    #endregion MonoMethods
}
