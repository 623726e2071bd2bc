/*
 * Moves the camera between mainTransform and sceneChangementTransform, lerping position and
 * rotation by progress eased through Curve.EaseInOutQuad; Start sets progress 1.
 */
using UnityEngine;

public class CameraManager : MonoBehaviour
{
    public Transform mainTransform;
    public Transform sceneChangementTransform;
    public Camera mainCamera;

    void Start()
    {
        SetProgress(1.0f);
    }

    public void SetProgress(float progress)
    {
        float t = Curve.EaseInOutQuad(progress);
        mainCamera.transform.position = Vector3.Lerp(mainTransform.position, sceneChangementTransform.position, t);
        mainCamera.transform.rotation = Quaternion.Lerp(mainTransform.rotation, sceneChangementTransform.rotation, t);
    }
}
