/*
 * Start divides the screen's pixel width by its dpi, giving inches.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScaleFontToPhysicalScreen : MonoBehaviour {

    void Start () {
        float screenWidth = Screen.width / Screen.dpi;
    }
}
