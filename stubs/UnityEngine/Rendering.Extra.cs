// Stand-in for the engine's Component.GetComponentsInChildren(bool, List<T>) overload: written from this project's callers (SimulateParticlesOnPause).
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Component
    {
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> result)
        {
            result.Clear();
            result.AddRange(GetComponentsInChildren<T>(includeInactive));
        }
    }
}
