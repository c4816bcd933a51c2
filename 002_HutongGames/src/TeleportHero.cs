/// <summary>
/// Adds nothing; behaves exactly like Teleport3Enemies.
/// </summary>
public class TeleportHero : Teleport3Enemies
{ }
