/*
 * Unity component that only stores a public GameObject reference, which can be set in the
 * Inspector or by other scripts.
 */
using UnityEngine;

public class hitTargetStatus : MonoBehaviour {
    private void Start() {
    }

    private void Update() {
    }

    public GameObject target;
}
