/*
 * Ties EventSystem selection to pointer hover and shows SelectionObject while this object is
 * selected. In pointer control mode, entering selects it and leaving clears the selection. The
 * indicator only follows the current selection, so any other way of selecting the object shows it
 * too.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(Selectable))]
public class SelectableBehaviour : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public GameObject SelectionObject;

    Selectable selectable;

    void Awake()
    {
        selectable = GetComponent<Selectable>();
    }

    void OnEnable()
    {
        if (SelectionObject != null)
        {
            // Set on enable as well, so the indicator is correct on the first frame instead of
            // waiting for Update.
            SelectionObject.SetActive(EventSystem.current.currentSelectedGameObject == gameObject);
        }
    }

    void Update()
    {
        if (SelectionObject != null)
        {
            SelectionObject.SetActive(EventSystem.current.currentSelectedGameObject == gameObject);
        }
    }

    void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
    {
        if (PlayerInput.ControlType == PlayerInput.EControlType.Pointer &&
            EventSystem.current.currentSelectedGameObject == gameObject)
        {
            EventSystem.current.SetSelectedGameObject(null);
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (PlayerInput.ControlType == PlayerInput.EControlType.Pointer &&
            EventSystem.current.currentSelectedGameObject != gameObject)
        {
            // Only Button is checked for interactable; other Selectable types are selected even
            // when they are not interactable.
            if (selectable is Button)
            {
                if (!(selectable as Button).interactable)
                    return;
            }

            EventSystem.current.SetSelectedGameObject(gameObject);
        }
    }
}
