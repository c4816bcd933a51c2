/*
 * Scrolls the main texture with game time and reapplies sortingLayer every frame.
 */
using UnityEngine;

public class TextureMoving : MonoBehaviour
{

    public Renderer rend;
    public float scrollSpeedX = 0.5f;
    public float scrollSpeedY = 0.5f;
    public string sortingLayer = "Clouds";

    void Start()
    {
        rend = GetComponent<Renderer>();
    }

    void Update()
    {

        rend.sortingLayerName = sortingLayer;
        // The offset is absolute, not accumulated: at Time.time 4 with speeds 0.5 it is (2, 2).
        rend.material.SetTextureOffset("_MainTex", new Vector2(Time.time * scrollSpeedX, Time.time * scrollSpeedY));


    }
}
