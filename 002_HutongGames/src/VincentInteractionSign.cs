/*
 * Shows a floating sign that fades in while the parent PlayerInput has a nearest trigger and fades
 * out otherwise. Awake creates the sign as a child, records the text alpha as full visibility and
 * hides the sign at once. LateUpdate moves the alpha toward its target and resets the sign's
 * rotation to identity, so it stays aligned with the world whatever the parent's rotation.
 */
using UnityEngine;
using TMPro;

public class VincentInteractionSign : MonoBehaviour
{
    // SerializeFields

    [SerializeField]
    private GameObject signPrefab;

    // Fields

    private const float FadeDuration = .5f;

    private GameObject sign;
    private TextMeshPro signText;
    private float maxAlpha;
    private bool visible;
    private PlayerInput input;

    // Public methods

    public void ShowSign(bool visible, bool instant = false)
    {
        // Without instant, only the target is stored, and LateUpdate fades toward it.
        this.visible = visible;
        if (instant)
        {
            signText.alpha = visible ? maxAlpha : 0;
        }
    }

    // Unity methods

    private void Awake()
    {
        sign = Instantiate(signPrefab, transform);

        sign.transform.localPosition = Vector3.zero;
        sign.transform.localScale = Vector3.one;

        signText = sign.GetComponentInChildren<TextMeshPro>();
        maxAlpha = signText.alpha;
        ShowSign(false, true);

        input = GetComponentInParent<PlayerInput>();
    }

    private void LateUpdate()
    {
        ShowSign(input.NearestTrigger != null);

        // Each frame the alpha moves by deltaTime / 0.5, so a maxAlpha of 1 takes 0.5 seconds to
        // fade fully in or out; a lower maxAlpha takes less time.
        signText.alpha = Mathf.MoveTowards(signText.alpha, visible ? maxAlpha : 0, Time.deltaTime / FadeDuration);
        sign.transform.rotation = Quaternion.identity;
    }
}
