using UnityEngine;

namespace SELVILIN.Extensions
{
    public static class ColorExtensions
    {
        /// <summary>
        /// The same colour with alpha lowered by pValue, not below 0.
        /// </summary>
        public static Color DecreaseAplha(this Color pColor, float pValue)
        {
            return pColor.SetAplha(pColor.a - pValue);
        }

        /// <summary>
        /// The same colour with alpha raised by pValue, not above 1.
        /// </summary>
        public static Color IncreaseAplha(this Color pColor, float pValue)
        {
            return pColor.SetAplha(pColor.a + pValue);
        }

        /// <summary>
        /// The same colour with alpha set to pValue, clamped to 0..1.
        /// </summary>
        public static Color SetAplha(this Color pColor, float pValue)
        {
            pColor.a = Mathf.Clamp01(pValue);
            return pColor;
        }
    }
}
