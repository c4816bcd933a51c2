/*
 * Global pause and speed control through Time.timeScale. It also pauses the AudioSources found
 * under the "Scene" object at Start. Instance points to the last awakened controller.
 */
using UnityEngine;
using System.Collections.Generic;

public class TimeController : MonoBehaviour
{
    private List<AudioSource> sceneAudioSources = new List<AudioSource>();

    public static TimeController Instance { get; private set; }

    public bool IsPause => Time.timeScale == 0;
    public float SpeedMultiplier { get; private set; }
    
    public bool IsSceneAudioSource(AudioSource src)
    {
        return sceneAudioSources.Contains(src);
    }

    public void SetPause(bool pause)
    {
        // Unpausing restores the stored SpeedMultiplier, which stays 0 until Start sets it to 1.
        Time.timeScale = pause ? 0 : SpeedMultiplier;

        // pause/unpause all ambience audio sources
        sceneAudioSources.RemoveAll(x => null == x);
        sceneAudioSources.ForEach(x =>
        {
            if (pause)
                x.Pause();
            else
                x.UnPause();
        });
    }

    public void SetSpeedMultiplier(float multiplier)
    {
        SpeedMultiplier = multiplier;
        // While paused only the value is stored: setting 2 keeps timeScale at 0, and
        // SetPause(false) then applies 2.
        if (!IsPause)
            Time.timeScale = SpeedMultiplier;
    }

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        GameObject scene = GameObject.Find("Scene");
        scene.GetComponentsInChildren(true, sceneAudioSources);
        SpeedMultiplier = 1;
    }
}
