/*
 * Puts the attached MeshRenderer on the TeslaCoil sorting layer at Start.
 */
using UnityEngine;

public class MeshRendererSorter : MonoBehaviour
{
	MeshRenderer meshRenderer;

	// Use this for initialization
	void Start ()
	{
		meshRenderer = GetComponent<MeshRenderer> ();
		meshRenderer.sortingLayerName = "TeslaCoil";
	}
}
