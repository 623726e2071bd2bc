/*
 * Specializes the generic BaseLocalizedText for TextMeshPro, the mesh-rendered 3D text component.
 */
using TMPro;

namespace SELVILIN.Localization
{
    public class Localized3DText : BaseLocalizedText<TextMeshPro> { }
}
