/*
 * Lets a UI element be zoomed between minScale and a platform-dependent maximum, and panned within
 * bounds that grow with zoom. Zoom gestures and drags from pointer 0 arrive through GameInput
 * events while the element is enabled. Under joystick control, Update reads two axes each frame.
 * Every change passes through SetScale or SetPosition, which clamp. Enabling resets the element to
 * minScale at its first recorded anchored position.
 */
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class ZoomableObject : MonoBehaviour
{
    [SerializeField]
    private float minScale = 1f;
    [SerializeField]
    private float maxScale = 2f;
    [SerializeField]
    private float maxScaleMobile = 3f;
    [Space]
    [SerializeField]
    private float zoomSpeed = 0.1f;
    private float joystickZoomSpeed = 20;
    private float joystickMoveSpeed = 400;

    private float MaxScale
    {
        // On mobile platforms maxScaleMobile replaces maxScale as the upper zoom limit.
        get => Application.isMobilePlatform ? maxScaleMobile : maxScale;
    }

    private Vector2 initialOffset;
    private RectTransform rectTransform;

    private void OnEnable()
    {
        // initialOffset is captured only on the first enable. Later enables return the element to
        // that starting spot, not to where it was left.
        if (rectTransform == null)
        {
            rectTransform = GetComponent<RectTransform>();
            initialOffset = rectTransform.anchoredPosition;
        }
        SetScale(minScale);
        SetPosition(initialOffset);
        // Handlers are added here and removed in OnDisable, so a disabled object receives no input
        // callbacks.
        GameInput.ZoomGesture += GameInput_ZoomGesture;
        GameInput.PointerDrag += GameInput_PointerDrag;
    }

    private void OnDisable()
    {
        GameInput.ZoomGesture -= GameInput_ZoomGesture;
        GameInput.PointerDrag -= GameInput_PointerDrag;
    }

    private void Update()
    {
        if (PlayerInput.ControlType == PlayerInput.EControlType.Joystick)
        {
            Vector2 inputOne = GameInput.AxisInputOne;
            // A squared threshold of 0.01 ignores stick deflections of 0.1 or less.
            if (inputOne.sqrMagnitude > 0.01f)
            {
                Vector2 size = rectTransform.sizeDelta;
                Vector2 relativeScreenResolution = new Vector2(size.x / Screen.width, size.y / Screen.height);

                Vector2 pos = rectTransform.anchoredPosition;
                inputOne.Scale(relativeScreenResolution);

                // Subtracting moves the content opposite to the stick direction.
                SetPosition(pos - inputOne * joystickMoveSpeed * Time.deltaTime);
                ClampPosition();
            }

            float inputTwo = GameInput.AxisInputTwo.y;
            if (Mathf.Abs(inputTwo) > 0.01f)
            {
                float scale = transform.localScale.x;
                // Full deflection of 1 changes the scale by 1 per second before clamping.
                scale += inputTwo * Time.deltaTime;
                SetScale(scale);
                ClampPosition();
            }

        }
    }

    private void SetScale(float value)
    {
        transform.localScale = Vector3.one * value;
        // Only the x component is clamped and then reapplied to all axes, which keeps the scale
        // uniform.
        ClampScale();
    }

    private void SetPosition(Vector2 pos)
    {
        rectTransform.anchoredPosition = pos;
        ClampPosition();
    }

    private void ClampScale()
    {
        transform.localScale = Vector3.one * Mathf.Clamp(transform.localScale.x, minScale, MaxScale);
    }

    private void ClampPosition()
    {
        // Allowed offset is half the rect size times the scale above minScale. For a rect of
        // 800×600 with minScale 1 at scale 2, that is ±400×±300. At minScale it is zero, which
        // pins the element to initialOffset.
        Vector2 maxOffset = rectTransform.rect.size * 0.5f * Mathf.Clamp(transform.localScale.x - minScale, 0f, float.MaxValue);
        Vector2 offset = rectTransform.anchoredPosition - initialOffset;

        rectTransform.anchoredPosition = initialOffset + new Vector2(
            Mathf.Clamp(offset.x, -maxOffset.x, maxOffset.x),
            Mathf.Clamp(offset.y, -maxOffset.y, maxOffset.y));
    }

    private void GameInput_ZoomGesture(float distanceDelta)
    {
        float scale = transform.localScale.x;
        // The pinch distance change is scaled by zoomSpeed and by frame time.
        scale += distanceDelta * zoomSpeed * Time.deltaTime;
        SetScale(scale);
        ClampPosition();
    }

    private void GameInput_PointerDrag(Vector2 previousPosition, Vector2 position, int pointerID)
    {
        // Only pointer 0 pans; drags from other pointer IDs are ignored.
        if (pointerID != 0)
        {
            return;
        }

        Vector2 size = rectTransform.sizeDelta;
        // This converts screen pixels into rect units. A sizeDelta width of 3840 on a
        // 1920-pixel-wide screen gives 2 units per pixel dragged.
        Vector2 relativeScreenResolution = new Vector2(size.x / Screen.width, size.y / Screen.height);

        Vector2 delta = position - previousPosition;

        delta.Scale(relativeScreenResolution);
        Vector2 pos = rectTransform.anchoredPosition;

        // SetPosition clamps, so drags stop at the zoom-dependent edge.
        SetPosition(pos + delta);
    }
}
