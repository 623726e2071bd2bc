/*
 * Holds a singleton MonoBehaviour that lets other code trigger behaviour by name. Public methods
 * are looked up and called through reflection, and UnityEvents set up in the inspector are invoked
 * from a named list. InvokeEventReflexivityAsync picks a task-returning or a plain call from the
 * method's return type, and logs each exception it catches instead of rethrowing it. Each named
 * event carries an Active flag, which InvokeUnityEvent clears after firing and SetUnityEventActive
 * sets again.
 */
using System;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Events;
using Microsoft.CSharp.RuntimeBinder;
using System.Reflection;
using SELVILIN.Story;
using SELVILIN.Extensions;

/// <summary>
/// BaseEventManager for event call by :
/// -UnityEvent : InvokeUnityEvent pNameEvent
/// 
/// </summary>
public class BaseEventManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to run Awake; a later instance destroys its own GameObject.
    /// </summary>
    public static BaseEventManager Instance;
    [SerializeField] private NamedEvent[] _events;

    [Serializable]
    public struct NamedEvent
    {
        public string Name;
        public bool Active;
        public UnityEvent Event;
    }
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            if (Instance != this)
            {
                Destroy(gameObject);
            }
        }

    }

    public void ContinueDialog()
    {        
        StoryManager.Instance.DisplayDialog();
    }
    public void ActivateGo(GameObject go)
    {
        go.SetActive(true);
    }
    public void SetInkDivert(string knot)
    {
        StoryManager.Instance.ReadDiverts(knot);
    }

    /// <summary>
    /// GetType().GetMethod searches only public methods, so an unknown or non-public name yields
    /// null and the ReturnType access throws a NullReferenceException, which is handled below. Only
    /// exceptions thrown while starting the call are caught; a fault inside the returned task is
    /// left to the caller.
    /// </summary>
    public Task InvokeEventReflexivityAsync(string pName, params string[] pParams)
    {
        try
        {
            bool isTask = GetType().GetMethod(pName).ReturnType == typeof(Task);
            if (isTask)
                return this.InvokeTaskByReflexivity(pName, pParams);
            else
            {
                this.InvokeByReflexivity(pName, pParams);
                return Task.CompletedTask;
            }
        }
        catch (Exception ex)
        {
            switch (ex)
            {
                case RuntimeBinderException rbEx:
                    Debug.LogError("Can't call by reflexivity the function " + pName + ".\n" + ex.Source + " " + ex.StackTrace + " ");
                    break;
                case TargetInvocationException tiEx:
                    Debug.LogError("Target Invocation Exception for the function " + pName + ".");
                    Debug.LogError(ex.InnerException);
                    break;
                case NullReferenceException nexc:
                    Debug.LogError("Null Reference Exception for the function " + pName + ". Is it a valid name ?\n" + ex.Source + " " + ex.StackTrace + " ");
                    break;
                default:
                    Debug.LogError($"{ex.Message} for the function {pName}.\nExceptionType: {ex.GetType()} {ex.Source} {ex.StackTrace} ");
                    break;
            }
            return Task.CompletedTask;
        }
    }

    public bool InvokeUnityEvent(string pName, bool pCheckActive)
    {
        for (int x = 0; x < _events.Length; x++)
        {
            if (_events[x].Name == pName)
            {
                if (pCheckActive && _events[x].Active == false)
                {
                    return false;
                }

                _events[x].Event.Invoke();
                // Writing through the array index changes the stored struct. When pCheckActive is
                // set, the event then fires once and stays off until SetUnityEventActive turns it
                // back on.
                _events[x].Active = false;
                return true;
            }
        }
        return false;
    }

    public void SetUnityEventActive(string pName, bool pActive)
    {
        for (int x = 0; x < _events.Length; x++)
        {
            if (_events[x].Name == pName)
            {
                _events[x].Active = pActive;
                return;
            }
        }
        Debug.LogError("Can't find event " + pName);
    }
}
