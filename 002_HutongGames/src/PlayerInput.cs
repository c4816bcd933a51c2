/*
 * Chooses one input handler object for the hero from the static control type and the schemes saved
 * in player preferences. It swaps handlers when the control type changes and passes each frame on
 * to the active handler. Every switch goes through SetInputHandler, which carries the movement and
 * throwing flags over to the new handler and destroys the old one. Whether the "Go or Throw" state
 * machine is enabled gates input every frame.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using System.Linq;

/// <summary>
/// Handles player input by supporting different input sets. Switches between pointer and
/// joystick input sets when the control type changes.
/// </summary>
[RequireComponent(typeof(Hero))]
public class PlayerInput : MonoBehaviour
{
    public enum EControlType
	{
        Pointer = 0,
        Joystick = 1
	}

    public enum EInputType
    {
        MouseDrag = 0,
        MouseTwoButtons = 1,
        /// <summary>
        /// Value 2 is not used, and saved preferences store these numbers directly, so renumbering
        /// would misread stored choices.
        /// </summary>
        TouchDrag = 3,
        TouchHold = 4,
        JoystickTwoStick = 5,
        JoystickOneStick = 6,
    }

    public const string InputPrefsKey = "PLAYER_INPUT_TYPE";
    public const string JoystickPrefsKey = "JOYSTICK_INPUT_TYPE";

    /// <summary>
    /// Static and shared by every instance; each Update compares it with the current handler kind
    /// and switches handlers when they disagree. It starts as Pointer, the enum's zero value.
    /// </summary>
    public static EControlType ControlType { get; private set; }

    [SerializeField]
    public EInputType inputType;

    private PlayerInputModule inputHandler;

    private PlayMakerFSM goOrThrowFSM;

    public bool IsJoystickMode => inputType == EInputType.JoystickOneStick || inputType == EInputType.JoystickTwoStick;

	public ClickableTrigger NearestTrigger => inputHandler == null ? null : inputHandler.NearestTrigger;

    public bool IsInputEnabled => goOrThrowFSM.enabled;

    public EInputType InputType => inputType;
    

    public static EInputType GetLeftBaseInput()
    {
        if (!Application.isMobilePlatform)
            return EInputType.MouseDrag;
        else
            return EInputType.TouchDrag;
    }

    public static EInputType GetRightBaseInput()
    {
        if (!Application.isMobilePlatform)
            return EInputType.MouseTwoButtons;
        else
            return EInputType.TouchHold;
    }

    public static EInputType GetLeftJoystickInput()
    {
        return EInputType.JoystickOneStick;
    }

    public static EInputType GetRightJoystickInput()
    {
        return EInputType.JoystickTwoStick;
    }

    public static EInputType GetDefaultBaseInput()
    {
        // This is desktop,
        // This projects needs to have left or right base controls defined.
        if (!Application.isMobilePlatform)
        {
            // On desktop, the PlayMaker global int "First" decides the scheme: 0 selects the
            // right-hand two-button scheme, and any other value selects the left-hand drag scheme.
            FsmInt first = PlayMakerGlobals.Instance.Variables.GetFsmInt("First");
            bool useRightBase = first.Value == 0;

            return useRightBase ? GetRightBaseInput() : GetLeftBaseInput();
        }

        // Mobile platfom, default is always touch hold
        return EInputType.TouchHold;
    }

    public static EInputType GetDefaultJoystickInput()
    {
        return EInputType.JoystickOneStick;
    }

    public static EInputType GetBaseInput()
    {
        // Stored as an int under InputPrefsKey; the default applies only when the key is absent,
        // and a stored number is cast back as it is.
        return (EInputType)PlayerPrefs.GetInt(InputPrefsKey, (int)GetDefaultBaseInput());
    }

    public static EInputType GetJoystickInput()
    {
        return (EInputType)PlayerPrefs.GetInt(JoystickPrefsKey, (int)GetDefaultJoystickInput());
    }

    public static void SetControlType(EControlType type)
    {
        if (type == EControlType.Pointer)
        {
            Cursor.visible = true;
            PlayMakerGUI.HideCursor = false;
        }
        else if (type == EControlType.Joystick)
        {
            Cursor.visible = false;
            PlayMakerGUI.HideCursor = true;
        }

        ControlType = type;
    }

    public void SetMovementEnabled(bool enabled)
    {
        inputHandler.MovementEnabled = enabled;
    }

    public void SetThrowingEnabled(bool enabled)
    {
        inputHandler.ThrowingEnabled = enabled;
    }

    /// <summary>
    /// Update input set, does nothing if type == type
    /// </summary>
    private void SetInputHandler(EInputType type)
    {
        PlayerInputModule newHandler = null;
		if (type == EInputType.MouseDrag)
		{
			// Do nothing if we already have the handler
			if (inputHandler is MouseDragInput)
				return;
			newHandler = new MouseDragInput();
		}
		else if (type == EInputType.MouseTwoButtons)
		{
			// Do nothing if we already have the handler
			if (inputHandler is MouseTwoButtonsInput)
				return;
			newHandler = new MouseTwoButtonsInput();
		}
        else if(type == EInputType.TouchDrag)
		{
            // Do nothing if we already have the handler
            if (inputHandler is TouchDragInput)
                return;
            newHandler = new TouchDragInput();
        }
        else if(type == EInputType.TouchHold)
		{
            // Do nothing if we already have the handler
            if (inputHandler is TouchHoldInput)
                return;
            newHandler = new TouchHoldInput();
        }
        else if(type == EInputType.JoystickTwoStick)
		{
            // Do nothing if we already have the handler
            if (inputHandler is JoystickTwoStickInput)
                return;
            newHandler = new JoystickTwoStickInput();
        }
        else if(type == EInputType.JoystickOneStick)
		{
            // Do nothing if we already have the handler
            if (inputHandler is JoystickOneStickInput)
                return;
            newHandler = new JoystickOneStickInput();
        }

        // Do not change state if we are just initializing the handler
        bool movementEnabled = true;
        bool throwingEnabled = true;
		if (inputHandler != null)
		{
            movementEnabled = inputHandler.MovementEnabled;
            throwingEnabled = inputHandler.ThrowingEnabled;
            inputHandler.Destroy();
        }        

        // Init new hander
        inputHandler = newHandler;
		inputType = type;
        // Initialize receives the Hero that this object is required to have; the carried-over
        // flags are applied after it.
        inputHandler.Initialize(GetComponent<Hero>());
        inputHandler.MovementEnabled = movementEnabled;
        inputHandler.ThrowingEnabled = throwingEnabled;
    }

    private void Awake()
    {
        // This object needs a PlayMakerFSM named "Go or Throw", because Update, OnEnable and
        // IsInputEnabled read its enabled flag.
        goOrThrowFSM = GetComponents<PlayMakerFSM>().ToList().Find((x) => { return x.FsmName == "Go or Throw"; });
        if (PlayerInput.ControlType == EControlType.Pointer)
            SetInputHandler(GetBaseInput());
        else if (PlayerInput.ControlType == EControlType.Joystick)
            SetInputHandler(GetJoystickInput());
    }

    private void Update()
    {
        // Example: after SetControlType(Joystick) while a MouseDrag handler is active,
        // IsJoystickMode is false, so the next frame installs the saved joystick scheme, which is
        // JoystickOneStick by default.
        if(PlayerInput.ControlType == EControlType.Joystick && !IsJoystickMode)
		{
            SetInputHandler(GetJoystickInput());
        }
        else if(PlayerInput.ControlType == EControlType.Pointer && IsJoystickMode)
		{
            SetInputHandler(GetBaseInput());
        }

        // This is copied every frame, so disabling the "Go or Throw" machine mutes the handler
        // without changing its movement or throwing flags.
        inputHandler.InputEnabled = goOrThrowFSM.enabled;

        inputHandler.OnFrameUpdate();
    }

    /// <summary>
    /// Awake runs before OnEnable, so a handler already exists here on the first enable.
    /// </summary>
    private void OnEnable()
    {
        inputHandler.InputEnabled = goOrThrowFSM.enabled;
    }

    private void OnDisable()
    {
        inputHandler.InputEnabled = false;
    }

    private void OnDestroy()
    {
        inputHandler.Destroy();
    }

    private void OnValidate()
    {
        // Only during play and once a handler exists: editing inputType in the Inspector switches
        // to that scheme at once.
        if (inputHandler != null && Application.isPlaying)
		{
            SetInputHandler(inputType);
        }
    }
}
