/*
 * Declares a Mode of Above, Below or Equal, and Start does nothing.
 */
using UnityEngine;

public class ActivateOnAspectRatio : MonoBehaviour {

    public enum Mode {
        Above,
        Below,
        Equal
    }

    private void Start() {
    }
}
