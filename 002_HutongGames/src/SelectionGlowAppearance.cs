/*
 * Keeps this object's Image at the fixed glowColor, reapplied on enable and on inspector edits,
 * also in edit mode.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
[ExecuteInEditMode]
public class SelectionGlowAppearance : MonoBehaviour
{
    private Color glowColor = new Color32(255, 0, 237, 255);

    void OnEnable()
    {
        GetComponent<Image>().color = glowColor;
    }

    void OnValidate()
    {
        GetComponent<Image>().color = glowColor;
    }
}
