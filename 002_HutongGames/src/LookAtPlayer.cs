using UnityEngine;

public class LookAtPlayer : MonoBehaviour
{
    public Transform myTarget;

    // Update is called once per frame
    void Update()
    {
        // Y is fixed at 0.1, so the object turns toward the target's ground point and not its
        // height.
        transform.LookAt(new Vector3(myTarget.position.x, 0.1f, myTarget.position.z));
    }
}
