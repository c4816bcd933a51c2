/*
 * Adds debug cheats. Debug mode unlocks when five or more touches are held for over ten seconds,
 * or when a ten-key arrow, B and A sequence is typed, and the static flag then holds for every
 * instance. While debug mode is on, keys raised by GameInput.KeyPressed change the TimeController
 * speed, end the level through the Game root's Start FSM, and toggle the music and effects mixers.
 * After a keyed unlock a help banner shows for two seconds.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class DebugShortcuts : MonoBehaviour {

    /// <summary>
    /// Holds the last ten keys seen while debug mode is off, oldest first.
    /// </summary>
    private List<KeyCode> pressedKeys = new List<KeyCode>();

    public static bool DebugModeEnabled = false;
    private static float debugModeUnlockedTime;

    private TimeController timeController;

    /// <summary>
    /// Counts the seconds of the five-touch hold. It resets whenever fewer than five touches are
    /// down or debug mode is already on.
    /// </summary>
    private float multiTouchDuration = 0f;

    // Use this for initialization
    void Start () {
        // Prefers a TimeController on this object, otherwise takes any in the scene. It may stay
        // null, and every speed and finish key checks for that.
        timeController = GetComponent<TimeController>();
        if(timeController == null) {
            timeController = FindObjectOfType<TimeController>();
        }
    }

    private void Update() {
        if (Input.touchCount >= 5 && DebugModeEnabled == false) {
            multiTouchDuration += Time.deltaTime;
            // Time.deltaTime follows Time.timeScale, so under a changed time scale the hold lasts
            // a different number of real seconds, and at scale 0 it never completes.
            if (multiTouchDuration > 10f) {
                DebugModeEnabled = true;
                MP.Utils.Toast.MakeToast("DEBUG MODE ENABLED - press with 5 fingers to unlock all levels.");
            }
        }
        else {
            multiTouchDuration = 0f;
        }
    }

    void OnEnable() {
        GameInput.KeyPressed += GameInput_KeyPressed;
    }

    void OnDisable() {
        GameInput.KeyPressed -= GameInput_KeyPressed;
    }

    private void GameInput_KeyPressed (KeyCode key) {
        // The key that completes the sequence only unlocks debug mode; shortcuts act from the next
        // key on.
        if (DebugModeEnabled == false) {
            RecordDebugSequence(key);
            return;
        }

        switch (key) {
            case KeyCode.F1: {
                if (timeController != null) {
                    timeController.SetSpeedMultiplier(0.5f);
                }
            } break;

            case KeyCode.F2: {
                if (timeController != null) {
                    timeController.SetSpeedMultiplier(1f);
                }
            } break;

            case KeyCode.F3: {
                if (timeController != null) {
                    timeController.SetSpeedMultiplier(2f);
                }
            } break;

            case KeyCode.F4: {
                if (timeController != null) {
                    timeController.SetSpeedMultiplier(4f);
                }
            } break;

            case KeyCode.F5: {
                FinishLevel();
            } break;
        }

        UpdateAudioDebug(key);
    }

    private void UpdateAudioDebug(KeyCode key)
    {
        // Reads Input directly instead of the key argument, so M or S counts if it went down this
        // frame, whichever key raised the event.
        if (Input.GetKeyDown(KeyCode.M))
        {
            float musicVolume;
            SoundSettings.Instance.MusicMixer.audioMixer.GetFloat("MusicVolume", out musicVolume);
            // Exactly -80 dB counts as muted and is restored to 0 dB; any other level, even a
            // partly lowered one, is muted.
            if (musicVolume == -80f)
            {
                SoundSettings.Instance.MusicMixer.audioMixer.SetFloat("MusicVolume", 0f);
            }
            else
            {
                SoundSettings.Instance.MusicMixer.audioMixer.SetFloat("MusicVolume", -80f);
            }
        }

        if (Input.GetKeyDown(KeyCode.S))
        {
            float sfxVolume;
            SoundSettings.Instance.SfxMixer.audioMixer.GetFloat("SfxVolume", out sfxVolume);
            if (sfxVolume == -80f)
            {
                SoundSettings.Instance.SfxMixer.audioMixer.SetFloat("SfxVolume", 0);
            }
            else
            {
                SoundSettings.Instance.SfxMixer.audioMixer.SetFloat("SfxVolume", -80f);
            }
        }
    }

    private void RecordDebugSequence(KeyCode key) {
        // Adding a key and then trimming keeps at most ten entries, so the check always compares
        // the latest ten keys.
        pressedKeys.Add(key);
        if (pressedKeys.Count > 10) {
            pressedKeys.RemoveAt(0);
        }

        if (pressedKeys.Count == 10) {
            if (pressedKeys[0] == KeyCode.UpArrow
            && pressedKeys[1] == KeyCode.UpArrow
            && pressedKeys[2] == KeyCode.DownArrow
            && pressedKeys[3] == KeyCode.DownArrow
            && pressedKeys[4] == KeyCode.LeftArrow
            && pressedKeys[5] == KeyCode.RightArrow
            && pressedKeys[6] == KeyCode.LeftArrow
            && pressedKeys[7] == KeyCode.RightArrow
            && pressedKeys[8] == KeyCode.B
            && pressedKeys[9] == KeyCode.A
            ) {
                DebugModeEnabled = true;
                // The timestamp drives the two-second banner in OnGUI; the touch unlock does not
                // set it.
                debugModeUnlockedTime = Time.unscaledTime;
            }
        }
    }

    private void FinishLevel() {
        // Unpauses before sending SceneEnd. A missing Game root or a missing Start FSM ends the
        // call silently.
        if (timeController != null) {
            timeController.SetPause(false);
        }

        GameObject gameRoot = GameObject.Find("Game");
        if (gameRoot == null) {
            return;
        }

        var fsm = gameRoot.GetComponents<PlayMakerFSM>()
            .Where(x => x.FsmName == "Start")
            .FirstOrDefault();

        if (fsm == null) {
            return;
        }

        fsm.SendEvent("SceneEnd");
    }

    private void OnGUI() {
        // Uses unscaled time, so speed changes don't shorten the two seconds.
        if (DebugModeEnabled == false || (Time.unscaledTime - debugModeUnlockedTime) > 2f){
            return;
        }

        string message = "CHEAT MODE ENABLED!\nF1 - F4 : Speed\nF5 - FINISH LEVEL\nU - UNLOCK ALL\nM - MUSIC ON/OFF\nS - SFX ON/OFF";
        // Sizes are in 1920x1080 reference units scaled by GameInput.GetScreenScale: a 400 by 180
        // box, centred horizontally, whose centre sits 30 units above the screen centre.
        Vector2 screenScale = GameInput.GetScreenScale(1920f, 1080f);
        Rect displayRect = new Rect(
            Screen.width / 2f - 200f * screenScale.x,
            Screen.height / 2f - 120f * screenScale.y,
            400f * screenScale.x,
            180f * screenScale.y);
        GUIStyle textStyle = new GUIStyle(GUI.skin.box);
        textStyle.alignment = TextAnchor.MiddleCenter;
        textStyle.fontSize = Mathf.CeilToInt(20f * screenScale.y);
        GUI.TextField(displayRect, message, textStyle);
    }

}
