using System;
using UnityEngine;

/// <summary>
/// Turns this transform toward the angles from SolarModel, blending from the previous rotation over
/// fixed steps, and fades sun, moon and skybox light when the Z angle crosses the dawn and dusk
/// bands.
/// </summary>
public class SunMove : MonoBehaviour
{
    /// <summary>
    /// 
    /// The duration of the Lerp.
    /// 
    /// </summary>
    [SerializeField] private float _lerpTime = 1f;

    /// <summary>
    /// 
    /// The current Lerp time
    /// 
    /// </summary>
    private float _curentLerpTime = 100000f;

    /// <summary>
    /// 
    /// Sun model to get values based on location and datetime.
    /// 
    /// </summary>
    [SerializeField] private SolarModel _model;

    /// <summary>
    /// 
    /// Sun light.
    /// 
    /// </summary>
    [SerializeField] private LightIntensityController _sunLight;

    /// <summary>
    /// 
    /// Moon light.
    /// 
    /// </summary>
    [SerializeField] private LightIntensityController _moonLight;

    /// <summary>
    /// 
    /// Global day intensity multiplier.
    /// 
    /// </summary>
    private float _globalDayIntensityPercent = 1f;

    /// <summary>
    /// Write-only: 1 is full day (sun and skybox at their initial intensity), 0 is full night (moon
    /// at full intensity).
    /// </summary>
    private float GlobalDayIntensity
    {
        set
        {
            RenderSettings.ambientIntensity = _skyboxInitialIntensity * value;
            RenderSettings.reflectionIntensity = _skyboxInitialReflexion * value;
            _sunLight.SetIntensityPercent(value);
            _moonLight.SetIntensityPercent(1f - value);
            _globalDayIntensityPercent = value;
        }
    }

    /// <summary>
    /// 
    /// Angle around Z. Based on HourAngle.
    /// 
    /// </summary>
    private float _rotationZ;

    /// <summary>
    /// 
    /// Angle around X. Based on season model.
    /// 
    /// </summary>
    private float _rotationX;

    /// <summary>
    /// 
    /// Initial rotation.
    /// 
    /// </summary>
    private Quaternion _initialRotation;

    /// <summary>
    /// 
    /// Initial skybox intensity.
    /// 
    /// </summary>
    private float _skyboxInitialIntensity;

    /// <summary>
    /// 
    /// Initial skybox reflexion.
    /// 
    /// </summary>
    private float _skyboxInitialReflexion;

    /// <summary>
    /// 
    /// Reset movement and initalize sun intensity.
    /// 
    /// </summary>
    public void Init(DateTime pTime)
    {
        // The model must be initialised before HourAngle and Elevation are read below.
        _model.Init(pTime);
        _sunLight.Init();
        _moonLight.Init();
        // The skybox values are captured once here, so GlobalDayIntensity scales from them and not
        // from values it has already scaled.
        _skyboxInitialIntensity = RenderSettings.ambientIntensity;
        _skyboxInitialReflexion = RenderSettings.reflectionIntensity;
        _rotationZ = -_model.HourAngle;
        // Below the Normal model type the X angle keeps its previous value, 0 on the first call.
        if (_model.GetModelType >= SolarModel.ModelType.Normal) _rotationX = _model.Elevation;
        transform.localRotation = Quaternion.Euler(_rotationX, 0f, _rotationZ);
        _initialRotation = transform.localRotation;
        // FixedUpdate keeps the last value outside the dawn and dusk bands, so the start sets day
        // or night here: night lies between the dusk and dawn bands.
        GlobalDayIntensity = transform.localRotation.eulerAngles.z is > 120f and < 250f ? 0f : 1f;
        // Both ends of the blend are equal here, so the first FixedUpdate calls only re-apply the
        // same rotation and refresh the light fade.
        _curentLerpTime = 0f;
    }

    public void FixedUpdate()
    {
        // The large initial value keeps this block idle until Init or ManualUpdate resets the
        // counter.
        if (_curentLerpTime <= _lerpTime)
        {
            _curentLerpTime += Time.fixedDeltaTime;
            transform.localRotation = Quaternion.Lerp(_initialRotation, Quaternion.Euler(_rotationX, 0f, _rotationZ), _curentLerpTime / _lerpTime);
            float angle = transform.localRotation.eulerAngles.z;
            // Dusk band: 90° gives 1 (day), 105° gives 0.5, 120° gives 0 (night). Outside both
            // bands the last value is kept.
            if (angle is >= 90f and <= 120f)
            {
                GlobalDayIntensity = 1f - (angle - 90f) / 30f;
            }
            else if (angle is >= 250f and <= 280f)
            {
                // Dawn band: 250° gives 0, 265° gives 0.5, 280° gives 1.
                GlobalDayIntensity = (angle - 250f) / 30f;
            }
        }
    }

    public void ManualUpdate(float pDecimalHours)
    {
        _curentLerpTime = 0f;
        // The new blend starts from the current, possibly mid-blend, rotation, so updates in quick
        // succession do not jump.
        _initialRotation = transform.localRotation;
        _model.ManualUpdate(pDecimalHours);
        _rotationZ = -_model.HourAngle;
        if (_model.GetModelType >= SolarModel.ModelType.Normal) _rotationX = _model.Elevation;
    }
}
