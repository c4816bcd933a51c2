/*
 * Applies one of two inspector-set text size profiles, mobile or desktop by
 * Application.isMobilePlatform, to a legacy Text or, failing that, a TextMeshProUGUI on the same
 * object. The values are applied at Start and again on each OnValidate, and Reset seeds both
 * profiles from the component's current settings.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PlatformDependantTextSize : MonoBehaviour {

    [System.Serializable]
    public class TextOptions {
        public float FontSize = 18;
        public bool BestFit;
        public float BestFitMin = 14;
        public float BestFitMax = 18;
    }

    [SerializeField] TextOptions desktop = new TextOptions();
    [SerializeField] TextOptions mobile = new TextOptions();

    private void ApplyValues() {

        var options = Application.isMobilePlatform ? mobile : desktop;

        Text text = GetComponent <Text>();
        if (text) {
            // Legacy Text takes integer sizes, so values are rounded, e.g. 18.6 becomes 19;
            // TextMeshPro keeps the floats.
            text.fontSize = Mathf.RoundToInt(options.FontSize);
            text.resizeTextForBestFit = options.BestFit;
            text.resizeTextMinSize = Mathf.RoundToInt(options.BestFitMin);
            text.resizeTextMaxSize = Mathf.RoundToInt(options.BestFitMax);
        }
        else {
            // A legacy Text wins when both are present; with neither, nothing changes.
            TextMeshProUGUI tmpText = GetComponent<TextMeshProUGUI>();
            if (tmpText) {
                tmpText.fontSize = options.FontSize;
                tmpText.enableAutoSizing = options.BestFit;
                tmpText.fontSizeMin = options.BestFitMin;
                tmpText.fontSizeMax = options.BestFitMax;
            }
        }
    }

    private void Start() {
        ApplyValues();
    }

    private void OnValidate() {
        ApplyValues();
    }

    private void Reset() {
        Text text = GetComponent<Text>();
        if (text) {
            // Both profiles get identical values and differ only once edited.
            desktop.FontSize = mobile.FontSize = text.fontSize;
            desktop.BestFit = mobile.BestFit = text.resizeTextForBestFit;
            desktop.BestFitMin = mobile.BestFitMin = text.resizeTextMinSize;
            desktop.BestFitMax = mobile.BestFitMax = text.resizeTextMaxSize;
        }
        else {
            TextMeshProUGUI tmpText = GetComponent<TextMeshProUGUI>();
            if (tmpText) {
                desktop.FontSize = mobile.FontSize = tmpText.fontSize;
                desktop.BestFit = mobile.BestFit = tmpText.enableAutoSizing;
                desktop.BestFitMin = mobile.BestFitMin = tmpText.fontSizeMin;
                desktop.BestFitMax = mobile.BestFitMax = tmpText.fontSizeMax;
            }
        }
    }
}
