/*
 * At start, a screen wider than 16:9 is narrowed to 16:9 at its current height, so 2560x1080
 * becomes 1920x1080.
 */
using UnityEngine;

public class AdjustResolutionToAspectRatio : MonoBehaviour {

    const float MAX_RATIO = 16f / 9f;

    void Start () {
        float ratio = (float)Screen.width / Screen.height;

        if(ratio > MAX_RATIO) {
            Screen.SetResolution(Mathf.FloorToInt(Screen.height * MAX_RATIO), Screen.height, Application.isMobilePlatform ? true : Screen.fullScreen);
        }
	}
}
