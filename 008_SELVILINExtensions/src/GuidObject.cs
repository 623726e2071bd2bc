using System;
using UnityEngine;

namespace SELVILIN.Extensions
{
    /// <summary>
    /// An asset and the GUID the story names it by.
    /// </summary>
    [Serializable]
    public class GuidObject<T> where T : UnityEngine.Object
    {
        [field: SerializeField] public string Guid { get; private set; }
        [field: SerializeField] public T Object { get; private set; }

        public GuidObject(string pGuid, T pObject)
        {
            Guid = pGuid;
            Object = pObject;
        }
    }
}
