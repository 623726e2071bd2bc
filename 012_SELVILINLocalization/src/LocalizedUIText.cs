/*
 * Specializes the generic BaseLocalizedText for TextMeshProUGUI, the canvas UI text component.
 */
using TMPro;

namespace SELVILIN.Localization
{
    public class LocalizedUIText : BaseLocalizedText<TextMeshProUGUI> { }
}
