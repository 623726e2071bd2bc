/*
 * Reports clicks on TextMeshPro link tags. A pointer click is hit-tested against the text's links,
 * and on a hit OnLinkClicked receives that link's ID string.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

[RequireComponent(typeof(TMP_Text))]
public class TextMeshProEventLink : MonoBehaviour, IPointerClickHandler
{
    #region Variables private
    private TMP_Text _textMeshPro;
    #endregion Variables private
    #region Variables SerializedField
    [Tooltip("Set camera reference if the canvas is world space")]
    [SerializeField] private Camera _camera;
    #endregion Variables SerializedField
    #region Events actions
    public UnityEvent<string> OnLinkClicked;
    #endregion Events actions

    #region MonoMethods
    public void OnPointerClick(PointerEventData pEventData)
    {
        // Fetched on the first click and cached; RequireComponent ensures the TMP_Text exists.
        if (_textMeshPro == null)
        {
            _textMeshPro = GetComponent<TMP_Text>();
        }
        // The camera stays null for an overlay canvas; a miss returns -1 and nothing is invoked.
        int linkIndex = TMP_TextUtilities.FindIntersectingLink(_textMeshPro, new Vector3(pEventData.position.x, pEventData.position.y, 0f), _camera);
        if (linkIndex != -1)
        { // was a link clicked?
            TMP_LinkInfo linkInfo = _textMeshPro.textInfo.linkInfo[linkIndex];
            OnLinkClicked?.Invoke(linkInfo.GetLinkID());
        }
    }
    #endregion MonoMethods
}
