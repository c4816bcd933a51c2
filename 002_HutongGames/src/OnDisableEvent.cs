/*
 * Invokes onDisabled with this GameObject each time the component or its object is disabled.
 */
using UnityEngine;
using UnityEngine.Events;

public class OnDisableEvent : MonoBehaviour
{
    [SerializeField] public GOEvent onDisabled = new GOEvent();

    void OnDisable()
    {
        if (onDisabled != null)
        {
            onDisabled.Invoke(gameObject);
        }
    }
}
