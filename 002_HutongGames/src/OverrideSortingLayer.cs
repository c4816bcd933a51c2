using UnityEngine;

public class OverrideSortingLayer : MonoBehaviour 
{
    public string layerName;
    public int order;
    Renderer r;

    // Use this for initialization
    void Start () 
    {
        r = GetComponent<Renderer>();
	}
	
	// Update is called once per frame
	void Update () 
    {
        // Applied every frame, so the renderer always ends up with these values.
        if (r != null)
        {
            r.sortingLayerName = layerName;
            r.sortingOrder = order;
        }
	}

    /// <summary>
    /// OnValidate runs in the editor, so inspector changes show without entering play mode.
    /// </summary>
    void OnValidate()
    {
        if (r == null)
            r = GetComponent<Renderer>();

        Update();
    }
}
