/*
 * On each enable, sets TargetGameobject active on mobile platforms according to the Mobile flag
 * and elsewhere according to Desktop; a missing target is ignored.
 */
using UnityEngine;

public class ActivateOnPlatform : MonoBehaviour {

    public GameObject TargetGameobject;

    [Header("Platforms")]
    public bool Desktop;
    public bool Mobile;

    private void OnEnable() {
        if(TargetGameobject == null) {
            return;
        }
        if (Application.isMobilePlatform) {
            TargetGameobject.SetActive(Mobile);
        }
        else {
            TargetGameobject.SetActive(Desktop);
        }
    }

}
