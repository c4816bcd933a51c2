/*
 * Drives a settings panel of five sliders. Start restores each slider from PlayerPrefs, and every
 * later change is written straight back. Music and effects volumes are stored in decibels and
 * pushed to exposed mixer parameters. The sliders themselves hold a fraction of their maxValue,
 * and GetDecibelVolume and GetNormalizedVolume convert between the two. Quality and the two input
 * choices are stored as ints, and PlayerPrefs is written to disk only in OnDisable. On mobile the
 * joystick slider is hidden before the up/down navigation chain is built.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;
using System.Linq;
using System.Collections.Generic;

public class SettingsMenu : MonoBehaviour
{
	private const string MUSIC_KEY = "MUSIC_VOLUME";
	private const string SFX_KEY = "SFX_VOLUME";
	private const string QUALITY_KEY = "QUALITY_INDEX";

	private const string MUSIC_PARAM = "MusicVolume";
    private const string SFX_PARAM = "SfxVolume";

    public Slider MusicSlider, SfxSlider, QualitySlider, InputSlider, JoystickInputSlider;

    [Space]
    public AudioMixerGroup MusicMixer, SfxMixer;

    [Space]
    public AudioSource AudioSource;
    public AudioClip SliderSound;

	
	private void Start()
	{
		// The default volume is the decibel value of 0.6, about -4.44 dB, so a fresh install shows
		// each volume slider at 60% of its range.
		float musicVolume = PlayerPrefs.GetFloat( MUSIC_KEY, GetDecibelVolume( 0.6f ) ); 
		float sfxVolume = PlayerPrefs.GetFloat( SFX_KEY, GetDecibelVolume( 0.6f ) );
		int quality = PlayerPrefs.GetInt( QUALITY_KEY, 2 );
        int playerInputType = PlayerPrefs.GetInt("PLAYER_INPUT_TYPE", (int)PlayerInput.GetDefaultBaseInput());
        int joystickInputType = PlayerPrefs.GetInt("JOYSTICK_INPUT_TYPE", (int)PlayerInput.GetDefaultJoystickInput());

        // Example: -4.44 dB converts back to 0.6, which with maxValue 10 sets the slider to 6. A
        // stored -144 dB gives about 6e-8, which rounds to 0.
        MusicSlider.value = Mathf.RoundToInt( GetNormalizedVolume( musicVolume ) * MusicSlider.maxValue );
		SfxSlider.value = Mathf.RoundToInt( GetNormalizedVolume( sfxVolume ) * SfxSlider.maxValue );
		QualitySlider.value = quality;
        // The input slider uses 0 for the left base input and 1 for anything else. The joystick
        // slider is the other way round, with 1 meaning left.
        InputSlider.value = playerInputType == (int)PlayerInput.GetLeftBaseInput() ? 0 : 1;
        JoystickInputSlider.value = joystickInputType == (int)PlayerInput.GetLeftJoystickInput() ? 1 : 0;

        // Listeners are attached only after the initial values are set, so restoring the sliders
        // doesn't run the handlers, re-save values or play the slider sound.
        MusicSlider.onValueChanged.AddListener( MusicSlider_ValueChanged );
		SfxSlider.onValueChanged.AddListener( SfxSlider_ValueChanged );
		QualitySlider.onValueChanged.AddListener( QualitySlider_ValueChanged );
        InputSlider.onValueChanged.AddListener(InputSlider_ValueChanged);
        JoystickInputSlider.onValueChanged.AddListener(JoystickSlider_ValueChanged);

        if (Application.isMobilePlatform)
        {
            JoystickInputSlider.gameObject.SetActive(false);
            // Updates the layout right away instead of waiting for the usual rebuild, so it closes
            // up around the hidden slider.
            LayoutRebuilder.ForceRebuildLayoutImmediate(GetComponent<RectTransform>());
        }

        SetupJoystickNavigation();

    }

    ///<summary> Set the next and previous selectable on up/down navigation. </summary>
    private void SetupJoystickNavigation()
    {
        // GetComponentsInChildren skips inactive objects, so a hidden joystick slider is left out,
        // and the Where drops disabled Selectable components. The list order follows the
        // hierarchy.
        List<Selectable> selectables = GetComponentsInChildren<Selectable>().Where(x => x.enabled).ToList();
        // Links each selectable to its neighbours in list order. The first has no up target and
        // the last has no down target, so navigation doesn't wrap.
        for (int i = 0; i < selectables.Count; i++)
        {
            Selectable s = selectables[i];
            s.navigation = new Navigation()
            {
                mode = Navigation.Mode.Explicit,
                selectOnUp = i == 0 ? null : selectables[i - 1],
                selectOnDown = i == selectables.Count - 1 ? null : selectables[i + 1]
            };
        }
    }

    private void OnDisable()
	{
		// The handlers only set values in memory; this call writes them to disk when the panel
		// goes away.
		PlayerPrefs.Save();
	}

    private void JoystickSlider_ValueChanged(float v)
    {
        // Any value other than exactly 1 maps to the right joystick input.
        int joystickInputType = v == 1 ? (int)PlayerInput.GetLeftJoystickInput() : (int)PlayerInput.GetRightJoystickInput();
        PlayerPrefs.SetInt("JOYSTICK_INPUT_TYPE", joystickInputType);
    }

    private void InputSlider_ValueChanged(float v)
    {
        int playerInputType = v == 0 ? (int)PlayerInput.GetLeftBaseInput() : (int)PlayerInput.GetRightBaseInput();
        PlayerPrefs.SetInt("PLAYER_INPUT_TYPE", playerInputType);
    }

    private void SfxSlider_ValueChanged(float v)
	{
		// Saves the decibel value, not the slider position, which is why Start converts it back
		// through GetNormalizedVolume.
		float normalizedVolume = v / SfxSlider.maxValue;
		float volumeDecibel = GetDecibelVolume(normalizedVolume);
		SfxMixer.audioMixer.SetFloat(SFX_PARAM, volumeDecibel);
		PlayerPrefs.SetFloat(SFX_KEY, volumeDecibel);
		// Plays on every change, including each step of a drag.
		AudioSource.PlayOneShot( SliderSound );
	}

	private void MusicSlider_ValueChanged( float v )
	{
		float normalizedVolume = v / MusicSlider.maxValue;
		float volumeDecibel = GetDecibelVolume(normalizedVolume);
		MusicMixer.audioMixer.SetFloat( MUSIC_PARAM, volumeDecibel );
		PlayerPrefs.SetFloat( MUSIC_KEY, volumeDecibel );
	}

	private void QualitySlider_ValueChanged( float v )
	{
		// The slider value is rounded to a quality level index; true also applies the expensive
		// changes. The same rounded index is saved.
		QualitySettings.SetQualityLevel( Mathf.RoundToInt( v ), true );
		PlayerPrefs.SetInt( QUALITY_KEY, Mathf.RoundToInt( v ) );
	}

    public static float GetNormalizedVolume(float mixerVolume)
    {
        // This is the inverse of GetDecibelVolume: 0 dB gives 1, and -6.02 dB gives about 0.5.
        return Mathf.Pow( 10, mixerVolume / 20 );
    }

    public static float GetDecibelVolume(float normalizedVolume)
    {
        // Zero or negative fractions map to -144 dB instead of Log10's negative infinity.
        if( normalizedVolume <= 0 )
        {
            return -144;
        }
        // Example: 0.5 gives 20 * -0.301, about -6.02 dB, and 1 gives 0 dB.
        return 20 * Mathf.Log10( normalizedVolume );
    }

}
