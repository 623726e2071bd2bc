/*
 * Slides the curtain between Transforms[0] and Transforms[1] by eased progress; the list needs at
 * least two entries.
 */
using System.Collections.Generic;
using UnityEngine;

public class Curtain : MonoBehaviour
{
    public List<Transform> Transforms;

    void Start()
    {
        SetProgress(1.0f);
    }

    public void SetProgress(float progress)
    {
        float t = Curve.EaseInOutQuad(progress);
        transform.position = Vector3.Lerp(Transforms[0].position, Transforms[1].position, t);
    }
}
