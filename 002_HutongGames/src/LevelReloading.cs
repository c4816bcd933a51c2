using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelReloading : MonoBehaviour
{
    public Image BlackOverlay;
    public float fadeTime = 1f;
    

    AsyncOperation loading;

    /// <summary>
    /// The loop ends when t passes 1 whatever fadeTime is, so a fadeTime above 1 loads before the
    /// overlay is fully clear.
    /// </summary>
    private IEnumerator Start()
    {
        BlackOverlay.gameObject.SetActive(true);
        float t = 0;
        while (t <= 1)
        {
            // Unscaled time keeps the fade running while the game is paused.
            t += Time.unscaledDeltaTime;
            BlackOverlay.color = Color.Lerp(Color.black, Color.clear, t / fadeTime);
            yield return null;
        }
        
        
        // The next scene's name comes from the PlayMaker global string "LoadLevel".
        SceneManager.LoadScene(PlayMakerGlobals.Instance.Variables.GetFsmString("LoadLevel").Value);
    }
}
