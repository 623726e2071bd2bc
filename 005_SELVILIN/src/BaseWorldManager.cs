/*
 * Abstract scene component that exposes a settable weather state, backed by a serialized field,
 * and time setters in decimal hours. Whole-hour updates are converted to float and forwarded to
 * the decimal variant.
 */
using UnityEngine;

public abstract class BaseWorldManager : MonoBehaviour
{
    [Space(10f)]
    [Header("GameObject ref")]
    [SerializeField] protected WeatherType _weather;

    public abstract WeatherType Weather { get; set; }

    public abstract void SetTime(float pDecimalHours);

    public abstract void ManualUpdateDecimalHours(float pDecimalHours);

    public void ManualUpdateHours(int pHours)
    {
        ManualUpdateDecimalHours((float)pHours);
    }

    public enum WeatherType
    {
        Sunny,
        HeatWave,
        Rainy,
        Windy,
        Hurricane,
        Stormy,
        Foggy,
        Snowy
    }
}
