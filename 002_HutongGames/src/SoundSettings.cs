/*
 * Holds the audio mixer and its music, effects and voice groups behind read-only properties, and
 * exposes the first loaded instance through the static Instance.
 */
using UnityEngine;
using UnityEngine.Audio;

public class SoundSettings : MonoBehaviour
{
	private const string MasterVolumeKey = "MasterVolume";
	private const string MusicVolumeKey = "MusicVolume";
	private const string SfxVolumeKey = "SfxVolume";

	[SerializeField]
	private AudioMixer master;
	[SerializeField]
	private AudioMixerGroup music, sfx, voice;

	public static SoundSettings Instance { get; private set; }
	public AudioMixer MasterMixer { get { return master; } }
	public AudioMixerGroup MusicMixer { get { return this.music; } }
	public AudioMixerGroup SfxMixer { get { return this.sfx; } }
	public AudioMixerGroup VoiceMixer { get { return this.voice; } }

	[Space]
	public AudioClip ButtonHighlightClip;

	private void Awake()
	{
		// Any later copy destroys its whole GameObject, so the first one stays as Instance.
		if( Instance != null )
		{
			Destroy( gameObject );
			return;
		}
		else
		{
			Instance = this;
		}
	}


}
