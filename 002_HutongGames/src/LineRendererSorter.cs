using UnityEngine;

public class LineRendererSorter : MonoBehaviour
{
	LineRenderer line;

	// Use this for initialization
	void Start ()
	{
		line = GetComponent<LineRenderer> ();
		// Puts the wire on the "Wires" sorting layer once at start.
		line.sortingLayerName = "Wires";
	}
}
