/*
 * Activates the assigned object on each frame that Escape goes down.
 */
using UnityEngine;

public class BackButtonActivateObject : MonoBehaviour {

    public GameObject ActivateObject;
    private void Update() {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            ActivateObject.SetActive(true);
        }
    }
}
