using System;
using UnityEngine;

namespace SELVILIN.GGJ
{
    /// <summary>
    /// The localization key of the text shown for an ending.
    /// </summary>
    [Serializable]
    public struct GameStateKeys
    {
        [field: SerializeField] public GameManager.EndState State { get; private set; }
        [field: SerializeField] public string LocalizationKey { get; private set; }
    }
}
