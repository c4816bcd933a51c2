/// <summary>
/// Marks an object that the pointer can click to send the hero to it.
/// </summary>
public interface IClickable
{
}
