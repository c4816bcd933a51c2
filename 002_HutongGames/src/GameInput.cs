/*
 * Central input hub: one scene instance polls Unity's legacy Input each frame and republishes it
 * as static state and static events. Update refreshes stick and trigger axes and the held-pointer
 * count. It then raises pointer down and up (with click and tap tests), hold, drag, rotate, zoom,
 * key and mapped-button events. Finally it stores each pointer's position for next frame's drag.
 * Per-pointer data sits in the static pointers dictionary, keyed by touch fingerId on mobile or
 * mouse button 0–2 on desktop. The action queries go through the static instance, so Awake must
 * have run first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;


public class GameInput : MonoBehaviour
{
    /// <summary>
    /// Links one InputAction to Input Manager button names, any of which triggers it. Name is
    /// copied from Action after every deserialization and is hidden in the Inspector.
    /// </summary>
    [Serializable]
    public class ActionMapping: ISerializationCallbackReceiver
    {
        [HideInInspector]
        public string Name;

        public InputAction Action;
        public string[] Buttons;

        void ISerializationCallbackReceiver.OnAfterDeserialize()
        {
            this.Name = Action.ToString();
        }

        void ISerializationCallbackReceiver.OnBeforeSerialize() { }
    }

    // Inspector settings
    [SerializeField]
    private float pcZoomSpeed = 30;
    /// <summary>
    /// Click and tap distances are pixels at a 1080-pixel screen height, rescaled by Screen.height
    /// in OnClick and OnTap.
    /// </summary>
    [SerializeField]
    private float clickDistanceThreshold = 10;
    [SerializeField]
    private float tapDistanceThreshold = 10;
    /// <summary>
    /// Seconds of unscaled time a press may last and still count as a tap.
    /// </summary>
    [SerializeField]
    private float tapTimeThreshold = 0.2f;
    [Space]
    [SerializeField]
    private ActionMapping[] ActionMap = new ActionMapping[0];

    // Event delegates.
    public delegate void PointerEventHandler(Vector2 pointerPosition, int pointerID); 
	public delegate void PointerHoldEventHandler(Vector2 pointerPosition, float holdTime, int pointerID); 
	public delegate void DragEventHandler(Vector2 previousPosition, Vector2 position, int pointerID); 
	public delegate void RotateEventHandler(float angle); 
	public delegate void ZoomEventHandler(float distanceDelta);
    public delegate void KeyPressedHandler(KeyCode key);
    public delegate void ButtonEventHandler(InputAction action);

    // Event definitions.
    public static event PointerEventHandler PointerDown;
    public static event PointerEventHandler PointerUp;
    public static event PointerEventHandler PointerClick;
    public static event PointerEventHandler PointerTap;
    public static event PointerHoldEventHandler PointerHold;
    public static event DragEventHandler PointerDrag;
    public static event RotateEventHandler RotateGesture;
    public static event ZoomEventHandler ZoomGesture;
    public static event KeyPressedHandler KeyPressed;
    public static event ButtonEventHandler ButtonDown;
    public static event ButtonEventHandler ButtonUp;

    // Static
    private static GameInput instance;
    /// <summary>
    /// Reused by every mobile IsOverUI call and created lazily on first use, so checks don't
    /// allocate a new list and pointer each time.
    /// </summary>
    private static List<RaycastResult> uiRaycasts;
    private static PointerEventData uiRaycastPointer;
    /// <summary>
    /// Awake fills keys 0 to 19, and the indexers below expect every fingerId and mouse button to
    /// fall in that range.
    /// </summary>
    private static Dictionary<int, PointerInfo> pointers = new Dictionary<int, PointerInfo>();

    // Instance variables.
    private float previousAngle;
    private float previousZoom;
    /// <summary>
    /// Every KeyCode value, scanned each frame by OnKeyPressed.
    /// </summary>
    private KeyCode[] allKeys;
    /// <summary>
    /// Update returns early while this is 0 or 1, so events start on the third Update after Awake.
    /// </summary>
    private int frameCount;

    /// <summary>
    /// Left stick, clamped to unit length in UpdateAxisInput.
    /// </summary>
    public static Vector2 AxisInputOne { get; private set; }

    public static Vector2 AxisInputTwo { get; private set; }

    /// <summary>
    /// Raw value of the Trigger_Right axis, unclamped.
    /// </summary>
    public static float RightTriggerInput { get; private set; }

    public static int PointerDownCount { get; private set; }

    /// <summary>
    /// Ratio of the current screen to a reference resolution. A 1280x720 screen with the defaults
    /// gives (0.667, 0.667).
    /// </summary>
    public static Vector2 GetScreenScale(float referenceWidth = 1920f, float referenceHeight = 1080f)
    {
        return new Vector2(Screen.width / referenceWidth, Screen.height / referenceHeight);
    }

    /// <summary>
    /// Written on pointer down and up, and its PreviousFramePosition refreshed at the end of every
    /// Update that gets past the startup skip.
    /// </summary>
    private class PointerInfo 
    {
        public Vector2 PreviousFramePosition;
        public Vector2 TouchDownPosition;
        public float TouchDownTime;
        public bool StartedOverUI;
    }

    /// <summary>
    /// On mobile, it finds the touch with this fingerId and raycasts all UI raycasters at its
    /// position, returning true on any hit. A fingerId with no current touch returns false.
    /// Elsewhere the argument is ignored and the EventSystem's default pointer check decides.
    /// </summary>
    public static bool IsOverUI(int pointerID = 0)
    {
        if (Application.isMobilePlatform)
        {
            uiRaycasts = uiRaycasts ?? new List<RaycastResult>();
            uiRaycastPointer = uiRaycastPointer ?? new PointerEventData(EventSystem.current);
            Vector2 touchPosition = Vector2.zero;
            bool found = false;

            for (int i = 0; i < Input.touchCount; i++)
            {
                if (Input.GetTouch(i).fingerId == pointerID)
                {
                    touchPosition = Input.GetTouch(i).position;
                    found = true;
                }
            }

            if (!found)
                return false;

            uiRaycasts.Clear();
            uiRaycastPointer.position = touchPosition;
            EventSystem.current.RaycastAll(uiRaycastPointer, uiRaycasts);

            return uiRaycasts.Count > 0;
        }
        else
        {
            return EventSystem.current.IsPointerOverGameObject(); // use the default -1 for the pointerId for a more reliable check.
        }
    }

    /// <summary>
    /// Returns the flag recorded at pointer down, which stays set until that pointer's up. An id
    /// with no record returns false.
    /// </summary>
    public static bool StartedOverUI(int pointerID = 0)
    {
        if (!pointers.ContainsKey(pointerID))
            return false;
        else
            return pointers[pointerID].StartedOverUI;
    }

    /// <summary>
    /// On mobile, pointerID is compared with the touch's index in the current touch list, not its
    /// fingerId, so 1 means the second current touch. On desktop it is a mouse button number.
    /// </summary>
    public static bool IsDown(int pointerID = 0)
    {
        if (Application.isMobilePlatform)
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                if (i == pointerID)
                {
                    Touch touch = Input.GetTouch(i);
                    if (touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
                        return true;
                }
            }
            return false;
        }
        return Input.GetMouseButton(pointerID);
    }

    /// <summary>
    /// Same indexing as IsDown, but true only in the frame a touch begins or the button is pressed.
    /// </summary>
    public static bool GetDown(int pointerID = 0)
    {
        if (Application.isMobilePlatform)
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                if (i == pointerID)
                {
                    if (Input.GetTouch(i).phase == TouchPhase.Began)
                        return true;
                }
            }
            return false;
        }
        return Input.GetMouseButtonDown(pointerID);
    }

    /// <summary>
    /// Checks every mapping for the action, so several mappings may share one action. Returns true
    /// if any listed button is held.
    /// </summary>
    public static bool GetButton(InputAction action)
    {
        for (int i=0;i< instance.ActionMap.Length; i++)
        {
            ActionMapping actionMap = instance.ActionMap[i];
            if(actionMap.Action == action)
            {
                for (int j = 0; j < actionMap.Buttons.Length; j++)
                {
                    if (Input.GetButton(actionMap.Buttons[j]))
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Same scan as GetButton, but true only in the frame a listed button was pressed.
    /// </summary>
    public static bool GetButtonDown(InputAction action)
    {
        for (int i = 0; i < instance.ActionMap.Length; i++)
        {
            ActionMapping actionMap = instance.ActionMap[i];
            if (actionMap.Action == action)
            {
                for (int j = 0; j < actionMap.Buttons.Length; j++)
                {
                    if (Input.GetButtonDown(actionMap.Buttons[j]))
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Same scan as GetButton, but true only in the frame a listed button was released.
    /// </summary>
    public static bool GetButtonUp(InputAction action)
    {
        for (int i = 0; i < instance.ActionMap.Length; i++)
        {
            ActionMapping actionMap = instance.ActionMap[i];
            if (actionMap.Action == action)
            {
                for (int j = 0; j < actionMap.Buttons.Length; j++)
                {
                    if (Input.GetButtonUp(actionMap.Buttons[j]))
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    #region Unity methods.

    /// <summary>
    /// Registers this as the static instance and nulls every static event, dropping handlers left
    /// by any earlier instance.
    /// </summary>
    void Awake()
    {
        instance = this;
        // The dictionary is static, so a new instance replaces the records of the old one.
        for (int i = 0; i < 20; i++)
        {
            pointers[i] = new PointerInfo();
        }
        allKeys = Enum.GetValues(typeof(KeyCode)) as KeyCode[];
        PointerDown = null;
		PointerUp = null; 
		PointerClick = null; 
		PointerTap = null;
		PointerHold = null; 
		PointerDrag = null; 
		RotateGesture = null; 
		ZoomGesture = null;
        KeyPressed = null;
        ButtonDown = null;
        ButtonUp = null;
        frameCount = 0;
    }

    void Update()
    {


        // Nothing fires and no previous positions are stored during these skipped frames.
        if (frameCount <= 1)
        {
            frameCount++;
            return;
        }

        // Order matters. Axes and PointerDownCount are current before handlers run. Down stores
        // position and time before up uses them for click and tap. RefreshPreviousPositions runs
        // last, so drag compares with last frame.
        UpdateAxisInput();
        UpdatePointerDownCount();

        UpdatePointerDown();
        UpdatePointerUp();
        // These handlers invoke their event without a null check, so each runs only while it has a
        // subscriber.
        if (PointerHold != null) { OnPointerHold(); }
        if (PointerDrag != null) { OnPointerDrag(); } 
		if (RotateGesture != null) { OnRotate(); } 
		if (ZoomGesture != null) { OnZoom(); }
        if (KeyPressed != null) { OnKeyPressed(); }
        UpdateButtonEvents();

        RefreshPreviousPositions();
    }


    /// <summary>
    /// Counts touches in Began, Moved or Stationary, or on desktop the held buttons among left,
    /// right and middle (0 to 3).
    /// </summary>
    private void UpdatePointerDownCount()
    {
        PointerDownCount = 0;

        if (Application.isMobilePlatform)
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch touch = Input.GetTouch(i);
                if (touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
                {
                    PointerDownCount++;
                }
            }
        }
        else
        {
            if (Input.GetMouseButton(0))
            {
                PointerDownCount++;
            }

            if (Input.GetMouseButton(1))
            {
                PointerDownCount++;
            }

            if (Input.GetMouseButton(2))
            {
                PointerDownCount++;
            }
        }
    }

    /// <summary>
    /// In each mapping, the first button pressed this frame raises ButtonDown once, and break stops
    /// another button in that mapping from raising it again. Separate mappings with the same action
    /// can each raise it.
    /// </summary>
    private void UpdateButtonEvents()
    {
        if (ButtonDown != null)
        {
            for (int i = 0; i < ActionMap.Length; i++)
            {
                ActionMapping actionMap = ActionMap[i];
                for (int j = 0; j < actionMap.Buttons.Length; j++)
                {
                    if (Input.GetButtonDown(actionMap.Buttons[j]))
                    {
                        ButtonDown(actionMap.Action);
                        break;
                    }
                }
            }
        }

        if (ButtonUp != null)
        {
            for (int i = 0; i < ActionMap.Length; i++)
            {
                ActionMapping actionMap = ActionMap[i];
                for (int j = 0; j < actionMap.Buttons.Length; j++)
                {
                    if (Input.GetButtonUp(actionMap.Buttons[j]))
                    {
                        ButtonUp(actionMap.Action);
                        break;
                    }
                }
            }
        }      
        
    }

    /// <summary>
    /// Vectors longer than 1, such as a diagonal (1, 1) of length 1.414, become (0.707, 0.707).
    /// Shorter ones keep their magnitude.
    /// </summary>
    private void UpdateAxisInput()
    {
        Vector2 leftStick = new Vector2
        {
            x = Input.GetAxis("Analog_Left_H"),
            y = Input.GetAxis("Analog_Left_V")
        };
        if (leftStick.sqrMagnitude > 1f)
        {
            leftStick.Normalize();
        }
        GameInput.AxisInputOne = leftStick;

        Vector2 rightStick = new Vector2
        {
            x = Input.GetAxis("Analog_Right_H"),
            y = Input.GetAxis("Analog_Right_V")
        };
        if (rightStick.sqrMagnitude > 1f)
        {
            rightStick.Normalize();
        }
        GameInput.AxisInputTwo = rightStick;

        GameInput.RightTriggerInput = Input.GetAxis("Trigger_Right");
    }

    /// <summary>
    /// Raises KeyPressed once for each KeyCode pressed this frame, so several can fire in one
    /// frame.
    /// </summary>
    private void OnKeyPressed()
    {
        for (int i = 0; i < allKeys.Length; i++)
        {
            KeyCode key = allKeys[i];
            if (Input.GetKeyDown(key))
            {
                KeyPressed(key);
            }
        }
    }

    /// <summary>
    /// Update cached previous positions.
    /// </summary>
    private void RefreshPreviousPositions()
    {
        if (Application.isMobilePlatform)
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch touch = Input.GetTouch(i);
                // Keyed by fingerId, matching where UpdatePointerDown stored the touch's data.
                pointers[touch.fingerId].PreviousFramePosition = touch.position;
            }
        }
        else
        {
			// There is one cursor, so all three button records get the same position.
			pointers[0].PreviousFramePosition = Input.mousePosition;
			pointers[1].PreviousFramePosition = Input.mousePosition;
			pointers[2].PreviousFramePosition = Input.mousePosition;
        }
    }

    void OnDestroy()
    {
        // Clear event handlers at the end of every session.
        PointerDown = null;
		PointerUp = null;
		PointerClick = null;
		PointerTap = null;
		PointerHold = null;
		PointerDrag = null;
		RotateGesture = null;
		ZoomGesture = null;
    }

    #endregion

    #region Event handling methods.

    /// <summary>
    /// Called when a pointer down occurs.
    /// </summary>
    private void UpdatePointerDown()
    {
        // Each new touch or press raises PointerDown, then records its start position, unscaled
        // start time and whether it began over UI. Unscaled time keeps tap and hold timing
        // independent of Time.timeScale.
        if (Application.isMobilePlatform)
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch touch = Input.GetTouch(i);
                if (touch.phase == TouchPhase.Began)
                {
                    if (PointerDown != null) { PointerDown(touch.position, touch.fingerId); }
                    pointers[touch.fingerId].TouchDownPosition = touch.position;
                    pointers[touch.fingerId].TouchDownTime = Time.unscaledTime;
                    pointers[touch.fingerId].StartedOverUI = IsOverUI(touch.fingerId);
                }
            }
        }
        else
        {

            if (Input.GetMouseButtonDown(0))
            {
                if (PointerDown != null) { PointerDown(Input.mousePosition, 0); }
                pointers[0].TouchDownPosition = Input.mousePosition;
                pointers[0].TouchDownTime = Time.unscaledTime;
				pointers[0].StartedOverUI = IsOverUI(0);
            }

            if (Input.GetMouseButtonDown(1))
            {
				if (PointerDown != null) { PointerDown(Input.mousePosition, 1); }
                pointers[1].TouchDownPosition = Input.mousePosition;
                pointers[1].TouchDownTime = Time.unscaledTime;
				// Off mobile, IsOverUI ignores its argument, so passing 0 gives the same result as
				// passing 1 or 2.
				pointers[1].StartedOverUI = IsOverUI(0);
            }

            if (Input.GetMouseButtonDown(2))
			{
				if (PointerDown != null) { PointerDown(Input.mousePosition, 2); }
				pointers[2].TouchDownPosition = Input.mousePosition;
                pointers[2].TouchDownTime = Time.unscaledTime;
				pointers[2].StartedOverUI = IsOverUI(0);
			}
        }



    }

    /// <summary>
    /// Called when a pointer up (touch released).
    /// </summary>
    private void UpdatePointerUp()
    {

        // On release, PointerUp fires first, then click and tap are tested against the stored down
        // data. StartedOverUI is cleared last, so the flag lasts only while the pointer is down.
        if (Application.isMobilePlatform)
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch touch = Input.GetTouch(i);
                if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                {
                    if (PointerUp != null) { PointerUp(touch.position, touch.fingerId); }
                    OnClick(touch.position, touch.fingerId);
                    OnTap(touch.position, pointers[touch.fingerId].TouchDownTime, touch.fingerId);
                    pointers[touch.fingerId].StartedOverUI = false;
                }
            }
        }
        else
        {

            if (Input.GetMouseButtonUp(0))
            {
                if (PointerUp != null) { PointerUp(Input.mousePosition, 0); }
                OnClick(Input.mousePosition, 0);
                OnTap(Input.mousePosition, pointers[0].TouchDownTime, 0);
                pointers[0].StartedOverUI = false;
            }

            if (Input.GetMouseButtonUp(1))
            {
                if (PointerUp != null) { PointerUp(Input.mousePosition, 1); }
                OnClick(Input.mousePosition, 1);
                OnTap(Input.mousePosition, pointers[1].TouchDownTime, 1);
                pointers[1].StartedOverUI = false;
            }
                
            if (Input.GetMouseButtonUp(2))
			{
				if (PointerUp != null) { PointerUp(Input.mousePosition, 2); }
				OnClick(Input.mousePosition, 2);
                OnTap(Input.mousePosition, pointers[2].TouchDownTime, 2);
				pointers[2].StartedOverUI = false;
			}
                
        }



    }

    /// <summary>
    /// Called when a pointer has been hold during a frame.
    /// </summary>
    private void OnPointerHold()
    {
        // Reports how long each pointer has been held: pressed at 3.0 s and still held at 3.5 s
        // gives 0.5. On mobile, Began touches are skipped, while GetMouseButton is already true in
        // the press frame.
        if (Application.isMobilePlatform)
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch touch = Input.GetTouch(i);
                if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
                {
                    PointerHold(touch.position, Time.unscaledTime - pointers[touch.fingerId].TouchDownTime, touch.fingerId);
                }
            }
        }
        else
        {
            if (Input.GetMouseButton(0))
            {
                PointerHold(Input.mousePosition, Time.unscaledTime - pointers[0].TouchDownTime, 0);
            }

            if (Input.GetMouseButton(1))
            {
                PointerHold(Input.mousePosition, Time.unscaledTime - pointers[1].TouchDownTime, 1);
            }

            if (Input.GetMouseButton(2))
            {
                PointerHold(Input.mousePosition, Time.unscaledTime - pointers[2].TouchDownTime, 2);
            }
        }
    }

    /// <summary>
    /// Called when a pointer drag event takes place.
    /// </summary>
    private void OnPointerDrag()
    {
        // On mobile, drag fires for touches in the Moved phase, starting from the position saved
        // last frame. On desktop, any cursor movement while a button is held counts. The test uses
        // pointer 0's saved position, which equals the other two.
        if (Application.isMobilePlatform)
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch touch = Input.GetTouch(i);
                if (touch.phase == TouchPhase.Moved)
                {
                    PointerDrag(pointers[touch.fingerId].PreviousFramePosition, touch.position, touch.fingerId);
                }
            }
        }
        else
        {
			if (pointers[0].PreviousFramePosition != (Vector2)Input.mousePosition)
			{
				if (Input.GetMouseButton(0))
				{
					PointerDrag(pointers[0].PreviousFramePosition, Input.mousePosition, 0);
				}

				if(Input.GetMouseButton(1))
				{
					PointerDrag(pointers[1].PreviousFramePosition, Input.mousePosition, 1);
				}

				if (Input.GetMouseButton(2))
				{
					PointerDrag(pointers[2].PreviousFramePosition, Input.mousePosition, 2);
				}
			}
        }
    }

    /// <summary>
    /// Called when rotate event occurs.
    /// </summary>
    private void OnRotate()
    {
        // Runs only with exactly two touches on mobile. A newly begun touch resets the baseline
        // angle. Movement reports the change via Mathf.DeltaAngle, kept within -180..180, so 359
        // to 1 gives +2, not -358.
        if (Application.isMobilePlatform && Input.touchCount == 2)
        {
            Touch touch1 = Input.touches[0];
            Touch touch2 = Input.touches[1];

            if (touch1.phase == TouchPhase.Began || touch2.phase == TouchPhase.Began)
            {
                previousAngle = Angle(touch1.position, touch2.position);
            }
            else if (touch1.phase == TouchPhase.Moved || touch2.phase == TouchPhase.Moved)
            {
                float angle = Angle(touch1.position, touch2.position);
                float rotationAngleDifference = Mathf.DeltaAngle(previousAngle, angle);

                RotateGesture(rotationAngleDifference);

                previousAngle = angle;
            }
        }
    }

    /// <summary>
    /// Called when zoom event occurs.
    /// </summary>
    private void OnZoom()
    {
        // On mobile, the value is the change in finger distance since last frame, positive when
        // spreading. On desktop, one scroll notch of 1.0 gives 30 with the default pcZoomSpeed.
        if (Application.isMobilePlatform)
        {
            if (Input.touchCount == 2)
            {
                Touch touch1 = Input.touches[0];
                Touch touch2 = Input.touches[1];

                if (touch1.phase == TouchPhase.Began || touch2.phase == TouchPhase.Began)
                {
                    previousZoom = Vector2.Distance(touch1.position, touch2.position);
                }
                else if (touch1.phase == TouchPhase.Moved || touch2.phase == TouchPhase.Moved)
                {
                    float zoom = Vector2.Distance(touch1.position, touch2.position);
                    ZoomGesture(zoom - previousZoom);

                    previousZoom = zoom;
                }
            }
        }
        else
        {
            float mouseScroll = Input.mouseScrollDelta.y;

            if (mouseScroll != 0)
            {
                ZoomGesture(mouseScroll * pcZoomSpeed);
            }
        }

    }

    /// <summary>
    /// Called when pointer up and no pointer has been dragged.
    /// </summary>
    /// <param name="pointerUpPosition">Pointer up position.</param>
    private void OnClick(Vector2 pointerUpPosition, int id)
    {
        if (PointerClick != null)
        {
            // Scaled from 1080 pixels: the default 10 on a 720-pixel-tall screen gives 6.67
            // pixels. Only distance is tested, so a long press that doesn't move still clicks.
            float distanceThreshold = (clickDistanceThreshold / 1080) * Screen.height;

            if (Vector3.Distance(pointerUpPosition, pointers[id].TouchDownPosition) < distanceThreshold)
            {
                PointerClick(pointerUpPosition, id);
            }
        }
    }

    /// <summary>
    /// Called when pointer goes down and up in a short time.
    /// </summary>
    /// <param name="pointerUpPosition">Pointer up position.</param>
    /// <param name="touchDownTime">Previous touch down time of the touch or mouse.</param>
    private void OnTap(Vector2 pointerUpPosition, float touchDownTime, int id)
    {
        if (PointerTap != null)
        {
            // Needs both a small move and a press shorter than tapTimeThreshold. With both
            // distance thresholds at their default 10, every tap also passes the click test.
            float distanceThreshold = (tapDistanceThreshold / 1080) * Screen.height;
            float downtime = Time.unscaledTime - touchDownTime;
            if (Vector3.Distance(pointerUpPosition, pointers[id].TouchDownPosition ) < distanceThreshold && downtime < tapTimeThreshold)
            {
                PointerTap(pointerUpPosition, id);
            }
        }
    }




    /// <summary>
    /// Returns the direction from pos1 to pos2 in 0–360 degrees, counter-clockwise from +x.
    /// Vector2.Angle only gives 0–180, so a positive cross.z marks the lower half: from (0, -1)
    /// gives 90, then 270.
    /// </summary>
    private float Angle(Vector2 pos1, Vector2 pos2)
    {
        Vector2 from = pos2 - pos1;
        Vector2 to = new Vector2(1, 0);

        float result = Vector2.Angle(from, to);
        Vector3 cross = Vector3.Cross(from, to);

        if (cross.z > 0)
        {
            result = 360f - result;
        }

        return result;
    }
    #endregion
}
