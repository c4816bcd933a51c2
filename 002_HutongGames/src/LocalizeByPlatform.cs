/*
 * Runs once, in Awake: writes the touch-device term's translation on mobile platforms and the
 * standalone term's otherwise into any Text, TextMeshProUGUI or TextMeshPro on this object. This
 * component never refreshes the text afterwards.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using TMPro;

public class LocalizeByPlatform : MonoBehaviour {

    [SerializeField, TermsPopup] string standaloneTerm;
    [SerializeField, TermsPopup] string touchDeviceTerm;

    private void Awake() {
        string text = Application.isMobilePlatform ? LocalizationManager.GetTermTranslation(touchDeviceTerm)
            : LocalizationManager.GetTermTranslation(standaloneTerm);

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
