/*
 * Selects Target in the current event system whenever this component is enabled; a reset points
 * Target back at this object.
 */
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Selects target object on Enable.
/// </summary>
public class SelectGameObject : MonoBehaviour
{
    [Tooltip("Selects Target GameObject when the script gets enabled.")]
    public GameObject Target;

    private void OnEnable()
    {
        // Nothing happens when no event system exists.
        if (EventSystem.current != null)
            EventSystem.current.SetSelectedGameObject(Target);
    }

    private void Reset()
    {
        Target = gameObject;
    }
}
