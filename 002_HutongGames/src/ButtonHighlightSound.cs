using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A component applied to buttons that plays a highlight sound effect
/// when the button is highlighted.
/// </summary>
/// <remarks>
/// The sound takes place in the OnPointerEnter function from the IPointerEnterHandler interface.
/// https://docs.unity3d.com/ScriptReference/EventSystems.IPointerEnterHandler.html
/// </remarks>
[DisallowMultipleComponent]
[RequireComponent(typeof(Button))]
public class ButtonHighlightSound : MonoBehaviour, IPointerEnterHandler
{
    // We won't assume that we can set isSelected based on input to our StandaloneInputModule,
    // because that could break someone's changes to those systems. Instead, we simply detect
    // if we're selected or not.
    private bool wasSelected;
    private Button button;

    void Awake()
    {
        button = GetComponent<Button>();
    }

    /// <summary>
    /// Sound on selection change plays only for joystick input; mouse input gets its sound from
    /// OnPointerEnter, so a hover is not heard twice.
    /// </summary>
    void Update()
    {
        bool isSelected = EventSystem.current.currentSelectedGameObject == gameObject;
        if (wasSelected != isSelected)
        {
            // The flag is updated on deselection as well, so reselecting the same button plays
            // again.
            wasSelected = isSelected;

            if (isSelected && PlayerInput.ControlType == PlayerInput.EControlType.Joystick)
            {
                PlaySound();
            }
        }
    }

    /// <summary>
    /// When the pointer has entered the button, we play the highlight sound.
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerEnter(PointerEventData eventData)
    {
        PlaySound();
    }

    private void PlaySound()
    {
        // Non-interactable or disabled buttons stay silent, and nothing plays before SoundSettings
        // exists.
        if (SoundSettings.Instance != null && button.interactable && button.enabled)
        {
            // Each play gets its own temporary object so overlapping hovers don't cut each other
            // off.
            var sound = new GameObject("HighlightSound").AddComponent<AudioSource>();
            sound.outputAudioMixerGroup = SoundSettings.Instance.SfxMixer;
            sound.clip = SoundSettings.Instance.ButtonHighlightClip;
            sound.Play();

            // Destroy after clip plays.
            Destroy(sound.gameObject, SoundSettings.Instance.ButtonHighlightClip.length);
        }
    }
}
