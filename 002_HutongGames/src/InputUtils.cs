/*
 * Reads the pointer as the first touch on mobile platforms and as the left mouse button elsewhere.
 * Delayed actions and coroutines run on one hidden host object. Every static Invoker method goes
 * through Instance, so the first call creates that host.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// Called by 'Go or Throw PlayMakerFSM
/// </summary>
public static class InputUtils 
{
    //Returns true if player let go of touch of mouse button
    public static bool GetPointerUpEvent()
    {
        if (Application.isMobilePlatform)
        {
            // With no finger down, mobile reports no release; only touch 0 is checked, so other
            // fingers never count.
            if (Input.touchCount > 0)
                return Input.GetTouch(0).phase == TouchPhase.Ended;
            else
                return false;
        }
        else
            return Input.GetMouseButtonUp(0);
        
    }

    // Return touch position or mouse position
    public static Vector2 GetPointerPosition()
    {
        if (Application.isMobilePlatform)
        {
            // Mobile returns Vector2.zero when no finger is down; on desktop the mouse's Vector3
            // position is converted to Vector2, dropping z.
            if (Input.touchCount > 0)
                return Input.GetTouch(0).position;
            else
                return Vector2.zero;
        }
        else
            return Input.mousePosition;
    }
}

/// <summary>
/// Invoke() deprecated - https://docs.unity3d.com/ScriptReference/MonoBehaviour.Invoke.html
/// Should not be used
/// https://answers.unity.com/questions/821390/best-way-to-replace-invoke-method.html
/// </summary>
public sealed class Invoker : MonoBehaviour
{
    private static Invoker _instance;

    private static Invoker Instance
    {
        get
        {
            // Unity's overloaded == also reports a destroyed host as null, so a new host is built
            // if the old one was destroyed.
            if (_instance == null)
            {
                _instance =
                    new GameObject("Invoker", typeof(Invoker)).GetComponent<Invoker>();
                _instance.gameObject.hideFlags = HideFlags.HideInHierarchy;
            }
            return _instance;
        }
    }

    public static Coroutine InvokeCoroutine(System.Collections.IEnumerator method)
    {
        return Instance.StartCoroutine(method);
    }

    public static void StopInvokedCoroutine(Coroutine coroutine)
    {
        Instance.StopCoroutine(coroutine);
    }

    public static void Invoke(UnityAction action, float delay)
    {
        Instance.StartCoroutine(Instance.DelayedInvocation(action, delay));
    }
    private System.Collections.IEnumerator DelayedInvocation(UnityAction action, float delay)
    {
        // The delay is in scaled time, because WaitForSeconds follows Time.timeScale; the action
        // runs only if the host object still exists when the wait ends.
        yield return new WaitForSeconds(delay);
        action();
    }
}
