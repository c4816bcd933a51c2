// Stand-in for the electricity line asset (ElectricityLine3D, ElectricityLine3DUpponForeground, ElectricityLine3DInDarkness): written from this project's callers; the width drives the object's LineRenderer.
using UnityEngine;

public abstract class ElectricityLineBase : MonoBehaviour
{
    public float width = 0.1f;

    protected void LateUpdate()
    {
        var line = GetComponent<LineRenderer>();
        if (line != null) line.SetWidth(width, width);
    }
}

public partial class ElectricityLine3D : ElectricityLineBase { }
public partial class ElectricityLine3DUpponForeground : ElectricityLineBase { }
public partial class ElectricityLine3DInDarkness : ElectricityLineBase { }
