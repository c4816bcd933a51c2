// Lead's temporary placeholders until the owning helper's file lands; each owner deletes its own line.
namespace UnityEngine
{
    // render: delete this line when stubs/UnityEngine/Rendering.cs defines Texture2D
    public class Texture2D : Object { }
}
