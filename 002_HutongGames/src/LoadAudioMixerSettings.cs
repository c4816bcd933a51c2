/*
 * At start, applies the saved music and effects volumes from PlayerPrefs to two mixer parameters.
 * If nothing is saved, it falls back to SettingsMenu.GetDecibelVolume(0.6f).
 */
using UnityEngine;
using UnityEngine.Audio;

public class LoadAudioMixerSettings : MonoBehaviour
{
	const string MUSIC_KEY = "MUSIC_VOLUME";
	const string SFX_KEY = "SFX_VOLUME";
	
	public AudioMixerGroup MusicMixer;
	public AudioMixerGroup SfxMixer;
	
	void Start()
	{
		float music = PlayerPrefs.GetFloat(MUSIC_KEY, SettingsMenu.GetDecibelVolume(0.6f));
		float sfx = PlayerPrefs.GetFloat(SFX_KEY, SettingsMenu.GetDecibelVolume(0.6f));
	
		MusicMixer.audioMixer.SetFloat("MusicVolume", music);
		SfxMixer.audioMixer.SetFloat("SfxVolume", sfx);
	}
}
