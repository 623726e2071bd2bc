/*
 * Applies weather and time of day to a Gaia sky and a Procedural Worlds weather component.
 * Changing Weather first undoes the previous type's effect and then applies the new one, and wind
 * is always scaled from the speed read at Start. SetTime splits decimal hours into hour and
 * minutes for the sky, then passes the same value to the sun so it blends toward its new position.
 */
using Gaia;
using UnityEngine;

public class WorldManager : BaseWorldManager
{
    public override WeatherType Weather
    {
        get
        {
            return _weather;
        }
        set
        {
            // Setting the same type skips the undo but still runs the apply switch below. Because
            // wind is a fixed multiple of the start value, repeating a setting does not compound
            // it.
            if (_weather != value)
            {
                switch (_weather)
                {
                    case WeatherType.Rainy:
                        _pWWeather.StopRain();
                        break;
                    case WeatherType.Windy:
                        _pWWeather.WindSpeed = _initialWind;
                        break;
                    case WeatherType.Hurricane:
                        _pWWeather.m_enableThunder = false;
                        _pWWeather.WindSpeed = _initialWind;
                        break;
                    case WeatherType.Stormy:
                        _pWWeather.m_enableThunder = false;
                        break;
                    case WeatherType.Foggy:
                        RenderSettings.fog = false;
                        break;
                    case WeatherType.Snowy:
                        _pWWeather.StopSnow();
                        break;
                    default:
                        break;
                }
            }

            _weather = value;

            switch (value)
            {
                case WeatherType.Rainy:
                    _pWWeather.PlayRain();
                    break;
                case WeatherType.Windy:
                    // Windy doubles and Hurricane triples the start wind: a start speed of 4
                    // becomes 8 or 12.
                    _pWWeather.WindSpeed = _initialWind * 2f;
                    break;
                case WeatherType.Hurricane:
                    _pWWeather.m_enableThunder = true;
                    _pWWeather.WindSpeed = _initialWind * 3f;
                    break;
                case WeatherType.Stormy:
                    _pWWeather.m_enableThunder = true;
                    break;
                case WeatherType.Foggy:
                    RenderSettings.fog = true;
                    break;
                case WeatherType.Snowy:
                    _pWWeather.PlaySnow();
                    break;
                default:
                    break;
            }
        }
    }

    [Space(10f)]
    [Header("GameObject ref")]
    [SerializeField] private PWSkyStandalone _sky;

    [SerializeField] private ProceduralWorldsGlobalWeather _pWWeather;

    [SerializeField] private SunMove _sun;

    /// <summary>
    /// Only filled in Start, so it is 0 until then.
    /// </summary>
    float _initialWind;

    private void Start()
    {
        // Read before any weather change so the baseline is the scene's own wind.
        _initialWind = _pWWeather.WindSpeed;
        _sun.Init(TimeManager.Instance.Time);
    }

    public override void SetTime(float pDecimalHours)
    {
        // The cast truncates: 13.75 gives hour 13 and 0.75 * 60 = 45 minutes.
        int rounded = (int)pDecimalHours;
        _sky.m_gaiaTimeOfDay.m_todHour = rounded;
        _sky.m_gaiaTimeOfDay.m_todMinutes = (pDecimalHours - rounded) * 60f;
        _sky.UpdateGaiaTimeOfDay(false);
        // The sun then blends from its current rotation to the new position over its lerp time.
        _sun.ManualUpdate(pDecimalHours);
    }

    public override void ManualUpdateDecimalHours(float pElapsedDecimalHours)
    {

    }
}
