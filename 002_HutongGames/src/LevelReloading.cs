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
    /// Fades the overlay from black to clear over fadeTime seconds, then loads the next scene.
    /// </summary>
    private IEnumerator Start()
    {
        BlackOverlay.gameObject.SetActive(true);
        float t = 0;
        while (t <= fadeTime)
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
