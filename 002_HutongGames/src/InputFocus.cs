/*
 * Keeps a global stack of focus owners in enable order, and the last-enabled one controls gamepad
 * selection and the back button. Enabling saves the current selection on the previous top
 * (joystick only), selects its own target and pushes itself. Disabling removes it, clears the back
 * action, and hands the back action plus the saved or default selection to the new top.
 * BackActions decides per platform which UnityEvent BackButtonHandler receives.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System.Collections;

/// <summary>
/// Non-generic UnityEvent subclass, marked serializable so fields of this type are saved with the
/// component.
/// </summary>
[System.Serializable]
public class BackButtonEvent : UnityEvent { }

public class InputFocus : MonoBehaviour
{
    /// <summary>
    /// Static and shared by every instance; Bag reads its last element as the focused entry.
    /// </summary>
    public static List<InputFocus> Stack = new List<InputFocus>();

    public Selectable TargetSelectable;

    [System.Serializable]
    public class BackActions
    {
        /// <summary>
        /// When false, the desktop event is used on mobile too.
        /// </summary>
        public bool OverrideForMobile;
        public BackButtonEvent BackPressedOnDesktop = new BackButtonEvent();
        public BackButtonEvent BackPressedOnMobile = new BackButtonEvent();
    }

    /// <summary>
    /// Written only in OnDrawGizmos to show the current stack top in the Inspector.
    /// </summary>
    [SerializeField]
    [Header("Debug: ")]
    private InputFocus currentActive;
    /// <summary>
    /// Selection active when another InputFocus covered this one, restored once this becomes the
    /// top again.
    /// </summary>
    private GameObject previousSelectable;

    [SerializeField]
    private BackActions onBackPressed = new BackActions();

    public BackActions BackPressedActions
    {
        get
        {
            return onBackPressed;
        }
    }

    private void OnEnable()
    {
        if (PlayerInput.ControlType == PlayerInput.EControlType.Joystick)
        {
            // Saves what the covered focus had selected before selection moves to this target.
            if(Stack.Count > 0) Stack[Stack.Count - 1].previousSelectable = EventSystem.current.currentSelectedGameObject;

            EventSystem.current.SetSelectedGameObject(TargetSelectable != null? TargetSelectable.gameObject: null);
        }

        Stack.Add(this);

        SetBackButtonFunctionality();
    }

    private void OnDisable()
    {
        // Remove rather than pop, so an entry disabled from the middle leaves the rest in order.
        Stack.Remove(this);

        ResetBackButton();

        if (Stack.Count > 0)
        {
            InputFocus topOfStack = Stack[Stack.Count - 1];

            // Prefers the selection saved when the top was covered, then the top's own target,
            // else nothing.
            GameObject selectionToRestore = topOfStack.previousSelectable != null ? topOfStack.previousSelectable : topOfStack.TargetSelectable != null ? topOfStack.TargetSelectable.gameObject : null;

            // Reinstalls the top's back action in place of the null just set by ResetBackButton.
            topOfStack.SetBackButtonFunctionality();

            if (PlayerInput.ControlType == PlayerInput.EControlType.Joystick && EventSystem.current != null)
            {   
                EventSystem.current.SetSelectedGameObject(selectionToRestore);
            }
        }
        else if(EventSystem.current != null)
        {
            // With the stack empty, selection is cleared whatever the control type.
            EventSystem.current.SetSelectedGameObject(null);
        }
    }

    private void ResetBackButton()
    {
        BackButtonHandler.SetBackClickedAction(null);
    }

    private void SetBackButtonFunctionality()
    {
        // Mobile uses its own event only when OverrideForMobile is set.
        BackButtonEvent action = Application.isMobilePlatform && onBackPressed.OverrideForMobile ? onBackPressed.BackPressedOnMobile : onBackPressed.BackPressedOnDesktop;
        BackButtonHandler.SetBackClickedAction(action);
    }

    private void OnDrawGizmos()
    {
        currentActive = Stack.Count == 0 ? null : Stack[Stack.Count - 1];
    }
}
