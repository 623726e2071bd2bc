using System;
using UnityEngine;

/// <summary>
/// A spotlight of a stage, with the intensity it turns on to and its fade duration.
/// </summary>
[Serializable]
public class EnumSpotlightPair
{
    public ETheatreLights key;
    public GameObject value;
    public float preferedIntensity = 30f;
    public float preferedFade = 1.2f;
}
