/*
 * Gives the renderer's material a random _StartSeed from 0 to 1000 at start.
 */
using UnityEngine;

public class LightningBolt : MonoBehaviour 
{
	void Start () 
    {
        Material mat = GetComponent<Renderer>().material;
        mat.SetFloat("_StartSeed", Random.value * 1000);
        GetComponent<Renderer>().material = mat;
    }

	void Update ()
    {
    }
}
