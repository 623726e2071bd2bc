/*
 * Zooms a Cinemachine camera's field of view for the open and close animations. Open records the
 * starting field of view and zooms by _openZoomValue under a cancellation source that exists only
 * while open runs. Close cancels a running open, waits until that source is cleared, and zooms
 * back over the part of the duration that matches the progress made. If open had finished, close
 * plays the full reverse zoom instead.
 */
using System.Threading.Tasks;
using UnityEngine;
using Unity.Cinemachine;
using SELVILIN.Async;

public class CinemachineFPController : Controller.FirstPersonCameraController
{
    [SerializeField] private CinemachineCamera _cinemachineCamera = null;

    [SerializeField] private float _openZoomValue = 0f;
    [SerializeField] private float _openDuration = 0f;
    [SerializeField] private AnimationCurve _openAnimationCurve;

    private System.Threading.CancellationTokenSource _cts;
    private float _originalFov;

    /// <summary>
    /// Completes at once, so the rotation-reset step in DoOpenAnimation has no effect here.
    /// </summary>
    private Task ResetCameraRotation() => Task.CompletedTask;

    public override async Task DoOpenAnimation(bool pResetRotation = true)
    {
        _cts = new System.Threading.CancellationTokenSource();
        _originalFov = _cinemachineCamera.Lens.FieldOfView;
        if (pResetRotation)
            await ResetCameraRotation();

        if (!_cts.IsCancellationRequested)
            await CinemachineAsync.ZoomAsync(_cinemachineCamera, _openZoomValue, _openDuration, _openAnimationCurve, _cts.Token);

        _cts = null;
    }

    public override async Task DoCloseAnimation()
    {
        if (_cts != null)
        {
            _cts.Cancel();
            await AsyncUtility.WaitUntil(() => { return _cts == null; });
            // t is the fraction of the zoom reached. For example, FOV 60, zoom 20 and current 70
            // give t 0.5, so the return lasts half of _openDuration.
            float t = Mathf.InverseLerp(_originalFov, _originalFov + _openZoomValue, _cinemachineCamera.Lens.FieldOfView);
            await CinemachineAsync.ZoomAsync(_cinemachineCamera, _originalFov - _cinemachineCamera.Lens.FieldOfView, _openDuration * t, _openAnimationCurve);
        }
        else
            await CinemachineAsync.ZoomAsync(_cinemachineCamera, -_openZoomValue, _openDuration, _openAnimationCurve);
    }
}
