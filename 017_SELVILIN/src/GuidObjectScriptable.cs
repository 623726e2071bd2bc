using UnityEngine;

/// <summary>
/// Asset holding tables of assets by GUID.
/// </summary>
public abstract class GuidObjectScriptable : ScriptableObject
{
    /// <summary>
    /// The asset of that GUID; an unknown GUID logs an error and gives the default.
    /// </summary>
    protected T GetAssetRef<T>(string pGuid, GuidObject<T>[] pReferences)
    {
        for (int i = 0; i < pReferences.Length; i++)
        {
            if (pReferences[i].Guid == pGuid)
                return pReferences[i].Asset;
        }
        Debug.LogError($"No {typeof(T).Name} with the GUID {pGuid}");
        return default;
    }
}
