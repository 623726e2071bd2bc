using UnityEngine;

namespace SELVILIN.Extensions
{
    /// <summary>
    /// An asset holding tables of GUID and asset pairs.
    /// </summary>
    public abstract class GuidObjectScriptable : ScriptableObject
    {
        /// <summary>
        /// The asset of the first pair with this GUID; null when none has it.
        /// </summary>
        protected T GetAssetRef<T>(string pGuid, GuidObject<T>[] pReferences) where T : UnityEngine.Object
        {
            for (int x = 0; x < pReferences.Length; x++)
            {
                if (pReferences[x].Guid == pGuid)
                {
                    return pReferences[x].Object;
                }
            }
            return null;
        }
    }
}
