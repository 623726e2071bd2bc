using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace SELVILIN.Extensions
{
    /// <summary>
    /// Events waiting for a game date, keyed by the event.
    /// </summary>
    [Serializable]
    public class DictionaryUnityEventDate : Dictionary<UnityEvent, SerializableDate>
    {

    }
}
