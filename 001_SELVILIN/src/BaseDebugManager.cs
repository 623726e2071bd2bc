/*
 * Base for debug entry points. On Awake, if no user data exists yet, it detaches and activates a
 * global manager object, waits until localization reports ready and returns true; otherwise it
 * destroys that object and returns false.
 */
using System.Threading.Tasks;
using SELVILIN.Localization;
using UnityEngine;
using SELVILIN.Extensions;
using SELVILIN.User;
using SELVILIN.Async;

public abstract class BaseDebugManager : MonoBehaviour
{
    [Space(10)]
    [Header("Base Debug GameObject to active")]
    [SerializeField] protected GameObject _UI;

    [SerializeField] protected GameObject _globalManagerGo;
    protected bool _startFromDebugger = false;

    protected virtual async Task<bool> Awake()
    {
        if (UserData.Instance == null)
        {
            // SetParent(null) moves the manager to the scene root, so it no longer sits under this
            // object's hierarchy.
            _globalManagerGo.transform.SetParent(null);
            _globalManagerGo.SetActive(true);
            await AsyncUtility.WaitUntil(() => LocalizationManager.Instance != null && LocalizationManager.Instance.IsReady);
            return true;
        }

        Destroy(_globalManagerGo);
        return false;
    }
}
