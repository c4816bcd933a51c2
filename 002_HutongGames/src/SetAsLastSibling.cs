/*
 * Each time the object is enabled, it moves last among its parent's children.
 */
using UnityEngine;

public class SetAsLastSibling : MonoBehaviour
{
    private void OnEnable() => transform.SetAsLastSibling();
}
