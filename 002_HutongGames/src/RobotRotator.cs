/*
 * Each frame turns the object toward Hero about the vertical axis only, slerping by deltaTime*5,
 * about 0.08 at 60 fps, so the turn eases rather than snaps.
 */
using UnityEngine;

public class RobotRotator : MonoBehaviour
{
    Vector3 targetPoint;
    Quaternion targetRotation;

    public GameObject Hero;

    // Update is called once per frame
    void Update()
    {
        targetPoint = new Vector3(Hero.transform.position.x, transform.position.y, Hero.transform.position.z) - transform.position;
        targetRotation = Quaternion.LookRotation(targetPoint, Vector3.up);

        transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * 5);
    }
}
