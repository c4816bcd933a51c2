/*
 * Shrinks this UI element once on Awake, on non-mobile platforms or when it is named "Bag".
 */
using UnityEngine;

[DisallowMultipleComponent]
public class UIElementScaler : MonoBehaviour
{
    const float DesktopScale = 0.7f;

    private void Awake()
    {
        var rt = GetComponent<RectTransform>();

        if (rt != null)
        {
            if (!Application.isMobilePlatform || name == "Bag")
            {
                rt.localScale = Vector3.one * DesktopScale;
                // Position scales too: (100, 50) becomes (70, 35).
                rt.anchoredPosition *= DesktopScale;
            }
        }
    }
}
