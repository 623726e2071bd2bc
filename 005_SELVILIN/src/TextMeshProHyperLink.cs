using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(TMP_Text))]
public class TextMeshProHyperLink : MonoBehaviour, IPointerClickHandler
{
    #region Variables SerializedField
    [SerializeField] private TMP_Text m_TextMeshPro;

    [Tooltip("Set camera reference if the canvas is world space")]
    [SerializeField] private Camera m_Camera;
    #endregion Variables SerializedField

    public void OnPointerClick(PointerEventData eventData)
    {
        // Unlike the event variant, the text reference is never fetched here and must be assigned
        // in the inspector.
        int linkIndex = TMP_TextUtilities.FindIntersectingLink(m_TextMeshPro, new Vector3(eventData.position.x, eventData.position.y, 0f), m_Camera);
        if (linkIndex != -1)
        { // was a link clicked?
            TMP_LinkInfo linkInfo = m_TextMeshPro.textInfo.linkInfo[linkIndex];

            // open the link id as a url, which is the metadata we added in the text field
            Application.OpenURL(linkInfo.GetLinkID());
        }
    }
}
