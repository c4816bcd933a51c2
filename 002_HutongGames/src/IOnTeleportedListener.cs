/// <summary>
/// Told by a teleport that the object it belongs to has been moved.
/// </summary>
public interface IOnTeleportedListener
{
	void OnTeleported();
}
