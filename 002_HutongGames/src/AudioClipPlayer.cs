/*
 * Plays the clip once as a 2D sound on a throwaway GameObject, routed to SoundSettings' SFX mixer
 * group when SoundSettings exists.
 */
using UnityEngine;

public class AudioClipPlayer : MonoBehaviour
{
    public AudioClip clip;

    
    public void PlaySound()
    {
        AudioSource audioSource = new GameObject("AudioClip").AddComponent<AudioSource>();

        audioSource.loop = false;
        audioSource.clip = clip;
        audioSource.spatialBlend = 0; 
        audioSource.transform.position = Camera.main.transform.position;
        audioSource.outputAudioMixerGroup = SoundSettings.Instance != null ? SoundSettings.Instance.SfxMixer : null;
        audioSource.Play();
        
        // Each call spawns its own source, so repeated calls can overlap.
        Destroy(audioSource.gameObject, clip.length);
    }
}
