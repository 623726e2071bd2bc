/*
 * Scales a serialized Light relative to the intensity captured by Init, so Init must run before
 * SetIntensityPercent.
 */
using UnityEngine;

[System.Serializable]
public class LightIntensityController
{
    [SerializeField] private Light _light;
    private float _initialIntensity;
    public float InitialIntensity { get { return _initialIntensity; } }

    public void Init() { _initialIntensity = _light.intensity; }

    public void SetIntensityPercent(float pPercent) { _light.intensity = _initialIntensity * pPercent; }
}
