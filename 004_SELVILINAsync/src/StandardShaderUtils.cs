using UnityEngine;
using UnityEngine.Rendering;

namespace SELVILIN.Async
{
    /// <summary>
    /// Switches a Standard-shader material between its Opaque and Fade rendering modes, setting
    /// what the shader's own inspector sets: the mode, blend factors, depth writes, keywords,
    /// RenderType tag and render queue.
    /// </summary>
    public static class StandardShaderUtils
    {
        public static void ChangeTransparency(Material pMat, bool pTransparent)
        {
            pMat.SetFloat("_Mode", pTransparent ? 2f : 0f);
            pMat.SetOverrideTag("RenderType", pTransparent ? "Transparent" : "");
            pMat.SetInt("_SrcBlend", (int)(pTransparent ? BlendMode.SrcAlpha : BlendMode.One));
            pMat.SetInt("_DstBlend", (int)(pTransparent ? BlendMode.OneMinusSrcAlpha : BlendMode.Zero));
            pMat.SetInt("_ZWrite", pTransparent ? 0 : 1);
            pMat.DisableKeyword("_ALPHATEST_ON");
            pMat.DisableKeyword("_ALPHAPREMULTIPLY_ON");
            if (pTransparent)
                pMat.EnableKeyword("_ALPHABLEND_ON");
            else
                pMat.DisableKeyword("_ALPHABLEND_ON");
            // -1 gives the queue back to the shader (Geometry for the Standard shader).
            pMat.renderQueue = pTransparent ? (int)RenderQueue.Transparent : -1;
        }
    }
}
