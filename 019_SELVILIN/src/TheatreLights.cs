/*
 * Drives stage spotlights by enum key: Awake builds a lookup from the inspector list, the public
 * methods tween a light's intensity with DOTween or set a transform for it to track, and
 * LateUpdate turns each tracking spot toward its target. Calls need Awake to have run first.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Serialization;

public class TheatreLights : MonoBehaviour
{
    public List<EnumSpotlightPair> spotlights;

    [Serializable]
    private class Spot
    {
        public readonly GameObject TheSpot;
        public Transform ToFollow;
        public float PreferredIntensity;
        public float PreferredFade;

        public Spot(GameObject theSpot, Transform toFollow, float preferredIntensity, float preferredFade)
        {
            TheSpot = theSpot;
            ToFollow = toFollow;

            PreferredIntensity = preferredIntensity;
            PreferredFade = preferredFade;
        }
    }

    private void Awake()
    {
        _lightsDico.Clear();

        foreach (var x in spotlights)
            _lightsDico[x.key] = new Spot(x.value, null, x.preferedIntensity, x.preferedFade);
    }

    // Update is called once per frame
    private void LateUpdate()
    {
        foreach (var (_, value) in _lightsDico)
        {
            var spot = value;

            // Unity's null check skips spots with no target or a destroyed one; LateUpdate runs
            // after every Update, so the aim uses positions set this frame.
            if (spot.ToFollow)
                spot.TheSpot.transform.LookAt(spot.ToFollow);
        }
    }

    private Dictionary<ETheatreLights, Spot> _lightsDico = new Dictionary<ETheatreLights, Spot>();


    public void SetLightIntensity(ETheatreLights eLight, float intensity, float duration = 1.2f)
    {
        _lightsDico[eLight].TheSpot.GetComponent<Light>().DOIntensity(intensity, duration);
    }

    public void TurnOn(ETheatreLights eLight)
    {
        Spot spot = _lightsDico[eLight];
        spot.TheSpot.GetComponent<Light>().DOIntensity(spot.PreferredIntensity, spot.PreferredFade);
    }

    public void TurnOff(ETheatreLights eLight)
    {
        Spot spot = _lightsDico[eLight];
        spot.TheSpot.GetComponent<Light>().DOIntensity(0f, spot.PreferredFade);
    }

    public void Follow(ETheatreLights eLight, Transform followTransform)
    {
        // Spot is a class, so this changes the stored entry; passing null stops the aiming.
        _lightsDico[eLight].ToFollow = followTransform;
    }
}
