/*
 * Abstract Unity camera base that caches the sibling Camera on Awake and leaves async open/close
 * animations and rotation to subclasses.
 */
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Rendering;
#pragma warning disable CS0114

public abstract class BaseCameraController : MonoBehaviour
{
    protected Camera _camera;
    public abstract Task DoOpenAnimation(bool pResetRotation = true);
    public abstract Task DoCloseAnimation();
    public abstract void RotateAround(Vector2 pValue);
    /// <summary>
    /// Overrides must call base.Awake, or _camera stays null.
    /// </summary>
    protected virtual void Awake()
    {
        _camera = GetComponent<Camera>();
    }
}
