using System;
using UnityEngine;

/// <summary>
/// An asset with the GUID the story names it by.
/// </summary>
[Serializable]
public class GuidObject<T>
{
    [field: SerializeField] public string Guid { get; private set; }
    [field: SerializeField] public T Asset { get; private set; }

    public GuidObject(string pGuid, T pAsset)
    {
        Guid = pGuid;
        Asset = pAsset;
    }
}
