/*
 * On enable, activates Target for BigScreen when the screen diagonal exceeds 7.5 inches, and for
 * SmallScreen when it is 7.5 inches or less.
 */
using UnityEngine;

public class ActivateOnScreenSize : MonoBehaviour {

    public enum ScreenSize {
        BigScreen,
        SmallScreen
    }

    const float SmallScreenDiameter = 7.5f; //inches

    public GameObject Target;
    public ScreenSize ScreenType;

    private void OnEnable() {
        float screenWidth = Screen.width / Screen.dpi;
        float screenHeight = Screen.height / Screen.dpi;
        // Pixels divided by dpi give inches: 1920x1080 at 160 dpi is 12 by 6.75 inches, a
        // 13.8-inch diagonal, so it counts as big.
        float screenDiameter = Mathf.Sqrt(screenWidth * screenWidth + screenHeight * screenHeight);

        if (screenDiameter <= 0f) {
            //we encountered a device that doesn't report screen resolution. 
            Target.SetActive(ScreenType == ScreenSize.BigScreen);
            return;
        }

        if (ScreenType == ScreenSize.BigScreen) {
            Target.SetActive(screenDiameter > SmallScreenDiameter);
        }
        else if (ScreenType == ScreenSize.SmallScreen) {
            Target.SetActive(screenDiameter <= SmallScreenDiameter);
        }
    }

}
