using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Keeps one persistent input-mode switcher across scenes and flips the control type between
/// Pointer and Joystick from observed input; on mobile it never switches.
/// </summary>
public class InputSwapListener : MonoBehaviour
{
    private static InputSwapListener instance;
    public bool testInstance;

    private void Awake()
    {
        // A test instance never registers itself as the singleton and is not kept across loads, so
        // a persistent instance, if present, wins and the test copy removes only its component.
        if (testInstance)
        {
            if (instance != null)
            {
                Object.Destroy(this);
            }
            else
            {
                CreatePointerUIBlocker();
                PlayerInput.SetControlType(PlayerInput.EControlType.Pointer);
            }
        }
        else
        {
            if (instance != null)
            {
                // The whole duplicate object is destroyed, not just the component, so a second
                // copy placed in a later scene leaves nothing behind.
                Object.Destroy(gameObject);
                return;
            }

            instance = this;
            Object.DontDestroyOnLoad(gameObject);
            CreatePointerUIBlocker();
            PlayerInput.SetControlType(PlayerInput.EControlType.Pointer);
        }
    }

    private GameObject uiBlocker;

    /// <summary>
    /// A transparent full-screen overlay at sorting order 9999 sits above other canvases and
    /// catches pointer raycasts; it is active only in joystick mode so stray mouse clicks cannot
    /// reach the UI.
    /// </summary>
    private void CreatePointerUIBlocker()
    {
        uiBlocker = new GameObject("UI Blocker");
        uiBlocker.transform.SetParent(transform);
        var canvas = uiBlocker.AddComponent<Canvas>();
        canvas.renderMode = RenderMode.ScreenSpaceOverlay;
        canvas.sortingOrder = 9999;

        var raycaster = uiBlocker.AddComponent<GraphicRaycaster>();
        var image = uiBlocker.AddComponent<Image>();
        image.color = Color.clear;
        image.raycastTarget = true;

        // Starts hidden because the listener starts in Pointer mode.
        uiBlocker.SetActive(false);
    }

    float mouseTimer;

    private void Update()
    {
        if (Application.isMobilePlatform)
        {
            return;
        }

        // Sprawdzanie, czy aktualna metoda sterowania jest wciąż aktualna.
        if (PlayerInput.ControlType == PlayerInput.EControlType.Pointer)
        {
            // Jeżeli wystąpił jakikolwiek input na joystick/klawiaturę, to zmień metodę sterowania.
            if (GameInput.AxisInputOne.sqrMagnitude > 0.1f
                || GameInput.AxisInputTwo.sqrMagnitude > 0.1f
                || GameInput.GetButton(InputAction.Throw)
                || GameInput.GetButton(InputAction.Back)
                || GameInput.GetButton(InputAction.Inventory))
            {
                // Zmiana na sterowanie joystickiem.
                SwapToJoystick();
            }
        }
        else
        {
            // In joystick mode the mouse must travel a cumulative distance within a short window
            // before pointer mode returns, so a nudged desk or sensor jitter does not flip modes.
            if (Input.mousePosition != lastMousePos)
            {
                // Dodajemy otrzymany input od myszki.
                mouseMoveSum += Vector3.Distance(Input.mousePosition, lastMousePos);
                // Aktualizowanie ostatniej pozycji myszki.
                lastMousePos = Input.mousePosition;
                // Each movement restarts a one second unscaled window; if the mouse rests that
                // long the accumulated distance is discarded.
                mouseTimer = 1f;
            }

            // The threshold scales with screen height relative to 1080, e.g. 60 px at 1080 tall
            // becomes 120 px at 2160 tall.
            if (mouseMoveSum >= MouseMoveThreshold * GameInput.GetScreenScale(1920, 1080).y)
            {
                // Zmiana na sterowanie myszką dwuprzyciskową.
                SwapToPointer();
            }


            // Unscaled time keeps the window running while the game is paused with timeScale at
            // zero.
            mouseTimer = mouseTimer - Time.unscaledDeltaTime;

            if (mouseTimer <= 0)
            {
                mouseMoveSum = 0f;
            }
        }

        // Sprawdzanie czy cokolwiek zostało wybrane na panelu przez gracza.
        if (PlayerInput.ControlType == PlayerInput.EControlType.Joystick)
        {
            // Restores gamepad selection to the top focus panel whenever the EventSystem loses it,
            // otherwise the pad would have nothing to navigate from.
            if (EventSystem.current != null && EventSystem.current.currentSelectedGameObject == null)
            {
                if (InputFocus.Stack.Count > 0)
                {
                    var focus = InputFocus.Stack[InputFocus.Stack.Count - 1];

                    if (focus.TargetSelectable != null && focus.TargetSelectable.interactable)
                        EventSystem.current.SetSelectedGameObject(focus.TargetSelectable.gameObject);
                }
            }
        }
    }

    private void SwapToJoystick()
    {
        PlayerInput.SetControlType(PlayerInput.EControlType.Joystick);

        // Aktualizacja pozycji myszki, ponieważ ponieważ w przypadku zmiany z input joystick -> pointer, musimy "zapamiętać" gdzie myszka był ostatni raz, aby w momencie, kiedy ruszy znowu, zmiana na pointer nie nastąpiła bez potrzeby.
        lastMousePos = Input.mousePosition;


        // Jeżeli użytkownik zmienił sterowanie i nie ma żadnego zaznaczonego obiektu na ekranie UI, zaznacz 
        if (EventSystem.current != null && EventSystem.current.currentSelectedGameObject == null)
        {
            // Sprawdź, czy istnieje stack z obecnych panelach na ekranie UI.
            if (InputFocus.Stack.Count > 0)
            {
                // Wybierz ostatni, czyli ten aktualnie widoczny użytkownikowi.
                var focus = InputFocus.Stack[InputFocus.Stack.Count - 1];
                // Without a target selectable the selection is explicitly cleared instead of
                // keeping a selection from a previous panel.
                if (focus.TargetSelectable != null)
                    EventSystem.current.SetSelectedGameObject(focus.TargetSelectable.gameObject);
                else
                    EventSystem.current.SetSelectedGameObject(null);
                
            }
            else // Jeżeli nie istnieje, znajdź ręcznie.
            {
                Debug.Log("Brak informacji o przycisku do zaznaczenia przez joystick! Szukanie pierwszego aktywnego!");
                // Fallback picks whichever active Button Unity returns first, which is not a
                // defined order.
                var button = FindObjectOfType<Button>();
                if (button != null)
                {
                    EventSystem.current.SetSelectedGameObject(button.gameObject);
                }
            }
        }

        // uiBlocker exists only after Awake ran CreatePointerUIBlocker; a destroyed duplicate
        // never gets here because its Update does not run.
        uiBlocker.SetActive(true);
    }

    private void SwapToPointer()
    {
        PlayerInput.SetControlType(PlayerInput.EControlType.Pointer);
        // Clearing the sum and timer means the next switch back needs a fresh run of mouse
        // movement.
        mouseMoveSum = 0;
        mouseTimer = 0;

        if (EventSystem.current != null)
        {
            EventSystem.current.SetSelectedGameObject(null);
        }

        uiBlocker.SetActive(false);
    }


    /// <summary>
    /// In reference pixels at 1080 screen height, scaled at use.
    /// </summary>
    const float MouseMoveThreshold = 60;
    Vector3 lastMousePos;
    float mouseMoveSum;

}
