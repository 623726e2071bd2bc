namespace SELVILIN.Extensions
{
    public static class FloatExtensions
    {
        /// <summary>
        /// Wraps an angle in degrees into (-180, 180]: 270 gives -90 and -190 gives 170.
        /// </summary>
        public static float AngleConvert(this float pAngle)
        {
            pAngle %= 360f;
            if (pAngle > 180f)
                return pAngle - 360f;
            if (pAngle <= -180f)
                return pAngle + 360f;
            return pAngle;
        }

        /// <summary>
        /// Rounds to pDecimalNumber decimals, so float steps that drift (0.30000001) come back to
        /// 0.3.
        /// </summary>
        public static float RoundToXDecimalNumber(this float pValue, int pDecimalNumber)
        {
            return (float)System.Math.Round(pValue, pDecimalNumber);
        }

        /// <summary>
        /// The value at pPercent (0 to 1) of the way from pMin to pMax: 0.5 between -80 and 0 gives -40.
        /// </summary>
        public static float GetValueByPercent(this float pPercent, float pMin, float pMax)
        {
            return UnityEngine.Mathf.Lerp(pMin, pMax, pPercent);
        }
    }
}
