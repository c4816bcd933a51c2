/*
 * Invokes onEnabled with this GameObject each time the component or its object is enabled.
 */
using UnityEngine;
using UnityEngine.Events;

public class OnEnabledEvent : MonoBehaviour
{
    [SerializeField] public GOEvent onEnabled = new GOEvent();

    void OnEnable()
    {
        if (onEnabled != null)
        {
            onEnabled.Invoke(gameObject);
        }
    }
}
