using UnityEngine;

public class Curve
{ 
    /// <summary>
    /// Interpolation from easeInOutQuad
    /// </summary>
    /// <param name="x">Progress of interpolation (from 0 to 1)</param>
    /// <returns>New value of x for calculations in calling function</returns>
    public static float EaseInOutQuad(float x)
    {
        // Clamped, so inputs below 0 return 0 and inputs above 1 return 1.
        if (x < 0) x = 0;
        else if (x > 1) x = 1;
        // 0.25 gives 0.125, 0.5 gives 0.5 and 0.75 gives 0.875.
        return x < 0.5 ? 2 * x * x : 1 - Mathf.Pow(-2 * x + 2, 2) / 2;
    }
}
