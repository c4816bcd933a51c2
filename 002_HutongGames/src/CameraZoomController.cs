/*
 * Turns GameInput zoom gestures into a toggle of the PlayMaker global bool Zoom. Deltas are summed
 * in zoomAmount while player input is enabled. Crossing ±100 flips the variable, plays a sound and
 * stops the hero. Update clears the sum whenever two touches aren't down, so each pinch starts
 * from zero.
 */
using HutongGames.PlayMaker;
using UnityEngine;

public class CameraZoomController : MonoBehaviour
{
    /// <summary>
    /// Summed delta in pixels needed to toggle: spreading past +100 zooms in, pinching past -100
    /// zooms out.
    /// </summary>
    private const float ZOOM_INPUT_THRESHOLD = 100;

    private float screenScale;
    private PlayMakerFSM playerMovementFSM;

    private Hero hero;
    private PlayerInput playerInput;

    [SerializeField]
    private AudioSource zoomSoundSource;

    private float zoomAmount;
    private FsmBool zoomVariable;
    private bool zoomAvailable;

    private void Awake()
    {
        hero = GameObject.FindGameObjectWithTag("Player").GetComponent<Hero>();
        playerInput = hero.GetComponent<PlayerInput>();

        zoomVariable = PlayMakerGlobals.Instance.Variables.FindFsmBool("Zoom");

        screenScale = Screen.width / 1920f;
    }

    private void OnEnable()
    {
        GameInput.ZoomGesture += GameInput_ZoomGesture;
    }

    private void OnDisable()
    {
        GameInput.ZoomGesture -= GameInput_ZoomGesture;
    }

    private void Update()
    {
        zoomAvailable = playerInput.IsInputEnabled;

        // On desktop touchCount stays 0, so the sum is cleared every frame and one scroll event
        // must pass the threshold alone.
        if (Input.touchCount != 2)
        {
            zoomAmount = 0;
        }
    }


    private void GameInput_ZoomGesture(float distanceDelta)
    {
        if (!zoomAvailable)
        {
            return;
        }

        zoomAmount += distanceDelta;

        // Deltas of 40, 40 and 30 sum to 110 and zoom in. The sum isn't reset on toggle, so
        // further spreading can't toggle again until it drops below -100.
        if (zoomVariable.Value == false && zoomAmount > ZOOM_INPUT_THRESHOLD)
        {
            Zoom(true);
        }
        else if (zoomVariable.Value == true && zoomAmount < -ZOOM_INPUT_THRESHOLD)
        {
            Zoom(false);
        }
    }

    private void Zoom(bool zoom)
    {
        zoomVariable.Value = zoom;
        zoomSoundSource.Play();
        hero.Stop();
    }
}
