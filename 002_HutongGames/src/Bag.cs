/*
 * Lets a joystick player open or close the bag with the Inventory action. Start caches the
 * player's PlayerInput, the bag's Action object and the PlayMaker global float Bag. Update then
 * checks the top of the InputFocus stack to decide what a press does. Opening activates the Action
 * object and closing hides the focused panel, each with a sound on a temporary AudioSource.
 */
using System.Collections.Generic;
using HutongGames.PlayMaker;
using UnityEngine;
using UnityEngine.EventSystems;

using RaycastResult = UnityEngine.EventSystems.RaycastResult;

public class Bag : MonoBehaviour
{
    public AudioClip OpenBagClip;
    public AudioClip CloseBagClip;

    private GameObject openBagAction;
    private FsmFloat bagVariable;
    private PlayerInput playerInput;

    private void Start()
    {
        // Objects tagged Player and CanvasRoot must exist when Start runs, since the results are
        // used without null checks.
        playerInput = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerInput>();

        Transform canvas = GameObject.FindGameObjectWithTag("CanvasRoot").transform;
        openBagAction = canvas.Find("Bag/Bag/Action").gameObject;

        bagVariable = PlayMakerGlobals.Instance.Variables.GetFsmFloat("Bag");
    }

    private void Update()
    {
        if (PlayerInput.ControlType == PlayerInput.EControlType.Joystick)
        {
            if (GameInput.GetButtonDown(InputAction.Inventory))
            {
                if (InputFocus.Stack.Count == 0)
                    return;

                // The last entry is the most recently enabled InputFocus, which holds focus.
                InputFocus currentFocus = InputFocus.Stack[InputFocus.Stack.Count - 1];

                // Opening needs the Bag variable at 1, the main camera canvas focused and player
                // input enabled. Failing that, a focused panel whose name contains Extra is closed
                // instead.
                if (bagVariable.Value == 1f && currentFocus.name == "CanvasMainCamera" && playerInput.IsInputEnabled)
                {
                    openBagAction.SetActive(true);
                    PlaySound(OpenBagClip);
                }
                else if(currentFocus.name.Contains("Extra"))
                {
                    currentFocus.GetComponent<MenuPanel>().ShowPanel(false);
                    PlaySound(CloseBagClip);
                }
            }
        }
    }

    private void PlaySound(AudioClip clip)
    {
        if (SoundSettings.Instance)
        {
            // Each sound gets its own object so clips can overlap. Destroy with the clip length
            // removes it after playback, and nothing plays without a SoundSettings instance.
            AudioSource soundSource = new GameObject("OpenBagClip").AddComponent<AudioSource>();
            soundSource.outputAudioMixerGroup = SoundSettings.Instance.SfxMixer;
            soundSource.clip = clip;
            Destroy(soundSource.gameObject, clip.length);
            soundSource.Play();
        }
    }
}
