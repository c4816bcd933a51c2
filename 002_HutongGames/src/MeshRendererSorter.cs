using UnityEngine;

public class MeshRendererSorter : MonoBehaviour
{
	MeshRenderer Mesh;

	// Use this for initialization
	void Start ()
	{
		Mesh = GetComponent<MeshRenderer> ();
		// Moves the mesh onto the "TeslaCoil" sorting layer.
		Mesh.sortingLayerName = "TeslaCoil";
	}
}
