using Lightning;
using System.Linq;
using UnityEngine;

/// <summary>
/// Calculates if tesla coil sparks are active, and changes
/// this component's SpriteRenderer enabled state acccordingly.
/// </summary>
[RequireComponent(typeof(SpriteRenderer))]
public class TeslaCoilGlowOverlay : MonoBehaviour
{
    // These fields are for correcting this component's transform by
    // setting these fields in the inspector, and "playing" the game,
    // then copying the "corrected" values back to the fields.
    public Vector3 LocalPosition = new Vector3(-0.36f, 3.05f, -0.36f);
    public Vector3 LocalRotation = new Vector3(45f, 45f, 0f);
    public Vector3 LocalScale = new Vector3(0.35f, 0.35f, 0.35f);

    private SpriteRenderer sr;

    //Assigned in Awake()
    private GameObject[] sparks;

    private void Awake()
    {
        sr = GetComponent<SpriteRenderer>();

        //Get the other spark covering objects
        sparks = transform.parent.GetComponentsInChildren<LightningObject>(true)
            .Select(x => x.gameObject)
            .ToArray();
    }

    private void Start()
    {
        // Forces the transform to the inspector values at runtime.
        transform.localPosition = LocalPosition;
        transform.localEulerAngles = LocalRotation;
        transform.localScale = LocalScale;
    }

    /// <summary>
    /// Runs in LateUpdate so spark toggles made during this frame's Update are already applied.
    /// </summary>
    private void LateUpdate()
    {
        // Turn the sprite renderer on only if one of the sprites it's checking is on
        bool anyActive = false;
        for (int i = 0; i < sparks.Length; i++)
        {
            // Checks activeSelf, so a spark that is on but has an inactive parent still lights the
            // glow.
            if (sparks[i].gameObject.activeSelf)
            {
                anyActive = true;
                break;
            }
        }

        sr.enabled = anyActive;
    }

    //This is for use in the inspector
    private void OnValidate()
    {
        // Applies field edits live in the editor.
        transform.localPosition = LocalPosition;
        transform.localEulerAngles = LocalRotation;
        transform.localScale = LocalScale;
    }
}
