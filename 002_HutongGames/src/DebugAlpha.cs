/*
 * Logs the attached SpriteRenderer's name and alpha to the console every frame.
 */
using UnityEngine;

public class DebugAlpha : MonoBehaviour
{
    private SpriteRenderer renderer;
    
    private void Start()
    {
        renderer = GetComponent<SpriteRenderer>();
    }

    private void Update()
    {
        Debug.Log(renderer.name + " alpha = " + renderer.color.a);
    }
}
