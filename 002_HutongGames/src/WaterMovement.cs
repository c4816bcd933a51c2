/*
 * Spins the object about its local up axis at _speed degrees per second.
 */
using UnityEngine;

public class WaterMovement : MonoBehaviour
{
    public float _speed;

    private void Update()
    {
        transform.Rotate(Vector3.up * (Time.deltaTime * _speed));
    }
}
