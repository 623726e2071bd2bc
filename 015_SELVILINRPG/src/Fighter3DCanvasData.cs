/*
 * Data asset, created from the Data/UI menu, holding tuning for the floating fighter canvas: life
 * bar fill speed, display duration and iteration count, text motion and timing, and one color per
 * outcome.
 */
using UnityEngine;

namespace SELVILIN.RPG
{
    [CreateAssetMenu(fileName = "Fighter3DCanvasData", menuName = "Data/UI/Fighter3DCanvasData")]
    [System.Serializable]
    public class Fighter3DCanvasData : ScriptableObject
    {
        #region Fields
        /// <summary>
        /// field: SerializeField serializes each auto-property's backing field, so values are
        /// edited in the inspector while the setters stay private.
        /// </summary>
        [field: SerializeField] public float LifeBarFillSpeed { get; private set; }
        [field: SerializeField] public float UIDisplayDuration { get; private set; }
        [field: SerializeField] public int UiDisplayIteration { get; private set; }
        [field: SerializeField] public Vector3 TextMove { get; private set; }
        [field: SerializeField] public float TextDuration { get; private set; }
        [field: SerializeField] public int TextIteration { get; private set; }

        // Colors
        [field: SerializeField] public Color DamageColor { get; private set; } = Color.red;
        [field: SerializeField] public Color NoDamageColor { get; private set; } = Color.grey;
        [field: SerializeField] public Color HealColor { get; private set; } = Color.green;
        [field: SerializeField] public Color DodgeColor { get; private set; } = Color.cyan;
        [field: SerializeField] public Color MissColor { get; private set; } = Color.white;
        #endregion
    }
}
