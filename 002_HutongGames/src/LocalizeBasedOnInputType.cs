/*
 * Each time the component is enabled, sets this object's text to one of six localized terms chosen
 * by platform and input settings. Mobile picks the touch-drag or touch-hold term. Pointer control
 * elsewhere picks the mouse-drag or two-button term. Any other control type picks the one-stick or
 * two-stick joystick term. The translation goes to whichever of Text, TextMeshProUGUI and
 * TextMeshPro sit on the same object.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using I2.Loc;

public class LocalizeBasedOnInputType : MonoBehaviour {

    [SerializeField, TermsPopup] string mouseDragTerm;
    [SerializeField, TermsPopup] string mouseTwoButtonsTerm;
    [SerializeField, TermsPopup] string touchDragTerm;
    [SerializeField, TermsPopup] string touchHoldTerm;
    [SerializeField, TermsPopup] string joystickOneStickTerm;
    [SerializeField, TermsPopup] string joystickTwoStickTerm;

    private void OnEnable() {
        Localize();
    }
    void Localize () {
        string text;
        if (Application.isMobilePlatform) {
            if (PlayerInput.GetBaseInput() == PlayerInput.EInputType.TouchDrag) {
                text = LocalizationManager.GetTermTranslation(touchDragTerm);
            }
            else {
                text = LocalizationManager.GetTermTranslation(touchHoldTerm);
            }
        }
        else if(PlayerInput.ControlType == PlayerInput.EControlType.Pointer) {
            if(PlayerInput.GetBaseInput() == PlayerInput.EInputType.MouseDrag) {
                text = LocalizationManager.GetTermTranslation(mouseDragTerm);
            }
            else {
                text = LocalizationManager.GetTermTranslation(mouseTwoButtonsTerm);
            }
        }
        else {
            if(PlayerInput.GetJoystickInput() == PlayerInput.EInputType.JoystickOneStick) {
                text = LocalizationManager.GetTermTranslation(joystickOneStickTerm);
            }
            else {
                text = LocalizationManager.GetTermTranslation(joystickTwoStickTerm);
            }
        }

        Text textComponent = GetComponent<Text>();
        if (textComponent != null) {
            textComponent.text = text;
        }

        var textMeshComponent = GetComponent<TextMeshProUGUI>();
        if (textMeshComponent != null) {
            textMeshComponent.text = text;
        }

        var textMeshPro = GetComponent<TextMeshPro>();
        if (textMeshPro != null) {
            textMeshPro.text = text;
        }
    }
}
