/*
 * Computes the sun's position and ground radiance from a date, time and location, with each
 * ModelType tier adding work. Basic only sets HourAngle, Normal adds declination and elevation,
 * and Advanced and Accurate add radiance. ChangeDay fills the declination and solar flow that
 * ManualUpdate reads, so Init calls it before the first update.
 */
using System;
using UnityEngine;

[System.Serializable]
public class SolarModel
{
    public enum ModelType
    {
        Basic,
        Normal,
        Advanced,
        Accurate
    }

    [SerializeField] private ModelType _model;
    [SerializeField] private byte _uTC;
    [SerializeField] private float _longitude;
    [SerializeField] private float _latitude;

    private const int SOL_W = 1367;
    private const int SOL_LOX = 180000;
    private const float T = 0.6f;

    private float _latitudeOffSet;
    private float _solarFlow;

    private int _dayOfYear;
    private float _decimalHours;
    private float _decimalSolarTime;
    private float _m;

    private float _directRadiance;
    private float _diffuseRadiance;

    // calculated
    public float HourAngle { get; private set; }
    public float Elevation { get; private set; }
    public float Declension { get; private set; }
    public float TotalRadiance { get; private set; }

    #region Get Methods
    public ModelType GetModelType { get { return _model; } }
    #endregion Get Methods

    #region Methods
    public void Init(DateTime pDate)
    {
        // Four minutes of clock time per degree of longitude; ManualUpdate divides by 60 to get
        // hours.
        _latitudeOffSet = 4 * _longitude;

        if (_model >= ModelType.Normal)
        {
            ChangeDay(pDate.DayOfYear);
        }
        ManualUpdate((float)pDate.TimeOfDay.TotalHours);
    }

    public void ManualUpdate(float pDecimalHours)
    {
        _decimalHours = pDecimalHours;
        _decimalSolarTime = _decimalHours - _uTC + _latitudeOffSet / 60;

        // Degrees from solar noon: solar time 10.0 gives 15 * (12 - 10) = 30.
        HourAngle = 15 * (12 - _decimalSolarTime);

        if (_model >= ModelType.Normal)
        {
            Elevation = Mathf.Asin(
                Mathf.Sin(_latitude * Mathf.Deg2Rad) * Mathf.Sin(Declension * Mathf.Deg2Rad)
                + Mathf.Cos(_latitude * Mathf.Deg2Rad) * Mathf.Cos(HourAngle * Mathf.Deg2Rad) * Mathf.Cos(Declension * Mathf.Deg2Rad)
            ) * Mathf.Rad2Deg;

            if (_model >= ModelType.Advanced)
            {
                // Air mass: at elevation 90 it is sqrt(1229 + 614²) - 614 = 615 - 614 = 1, and it
                // grows as the sun sinks.
                _m = Mathf.Sqrt(1229 + Mathf.Pow(614 * Mathf.Sin(Elevation * Mathf.Deg2Rad), 2))
                    - 614 * Mathf.Sin(Elevation * Mathf.Deg2Rad);

                _directRadiance = _solarFlow * Mathf.Sin(Elevation * Mathf.Deg2Rad) * Mathf.Pow(T, _m);
                _diffuseRadiance = _solarFlow * (0.271f - 0.294f * Mathf.Pow(T, _m)) * Mathf.Sin(Elevation * Mathf.Deg2Rad);
                // With the sun below the horizon the sine is negative, so the total is clamped to
                // 0.
                if (_directRadiance + _diffuseRadiance < 0)
                {
                    TotalRadiance = 0;
                }
                else
                {
                    TotalRadiance = _directRadiance + _diffuseRadiance;
                }
            }
        }
    }

    public void ChangeDay(int pDayOfYear)
    {
        _dayOfYear = pDayOfYear;
        // Day 81 gives sin(2π) = 0, the equinox, while day 172 gives about 23.45.
        Declension = 23.45f * Mathf.Sin(2 * Mathf.PI * (284 + _dayOfYear) / 365);
        _solarFlow = SOL_W * (1 + 0.034f * Mathf.Cos(2 * Mathf.PI * _dayOfYear / 365));
    }

    /// <summary>
    /// Scales by 180000 / 1367, so a radiance of 1367 maps to 180000.
    /// </summary>
    public float ToLux(float Radiance) { return Radiance * SOL_LOX / SOL_W; }

    public override string ToString()
    {
        return "Jour : " + _dayOfYear + " Décalage latitude : " + (_latitudeOffSet)
            + "min Déclinaison " + Declension + "° Flux solaire : " + _solarFlow + "W/m².";
    }
    #endregion Methods
}
