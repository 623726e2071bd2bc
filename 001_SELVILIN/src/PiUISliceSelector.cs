/*
 * Finds the first entry in piSliceData whose Label equals the given label and turns it into a
 * PiUI.PiData carrying its label, icon, icon size and press event, leaving colors and angle at
 * their defaults. With no match it logs an error and returns null.
 */
using System.Linq;
using UnityEngine;

public class PiUISliceSelector : MonoBehaviour
{
    public PiUiSliceData[] piSliceData;

    public PiUI.PiData CreatePiData(string label)
    {
        foreach (var data in piSliceData.Where(data => data.Label == label))
        {
            return new PiUI.PiData
            {
                sliceLabel = data.Label,
                icon = data.Icon,
                iconSize = data.iconSize,
                onSlicePressed = data.onSlicePressed
            };
        }

        Debug.LogError("Can't find slice data " + label);

        return null;
    }
}

[System.Serializable]
public class PiUiSliceData
{
    public string Label;
    public Sprite Icon;
    public int iconSize;
    public UnityEngine.Events.UnityEvent onSlicePressed;
}
