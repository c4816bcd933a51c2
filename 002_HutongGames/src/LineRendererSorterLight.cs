/*
 * Moves the attached LineRenderer onto the Particles sorting layer once, at Start.
 */
using UnityEngine;

public class LineRendererSorterLight : MonoBehaviour
{
    LineRenderer line;

    // Use this for initialization
    void Start()
    {
        line = GetComponent<LineRenderer>();
        line.sortingLayerName = "Particles";
    }
}
