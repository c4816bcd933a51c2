// Lead's temporary placeholders until the owning helper's file lands; each owner deletes its own line.
namespace UnityEngine
{
    // physics: delete this line when stubs/UnityEngine/Physics.cs defines Physics
    public static class Physics { internal static void ProcessTriggers() { } }

}
