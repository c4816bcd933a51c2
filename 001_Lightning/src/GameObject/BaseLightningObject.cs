using Lightning.Enums;
using Lightning.Utils;
using UnityEngine;
using Lightning.Strike;

namespace Lightning.GameObject
{
    /// <summary>
    /// This class encapsulate Unity3d - specific functionality like MonoBehaviour,
    /// mesh creation and so on.
    /// </summary>
    [RequireComponent(typeof(MeshRenderer))]
    [RequireComponent(typeof(MeshFilter))]
    internal abstract class BaseLightningObject
    {

    }
}
