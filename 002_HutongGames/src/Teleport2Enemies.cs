/// <summary>
/// Teleport3Enemies unchanged, under its own component name; it adds no members.
/// </summary>
public class Teleport2Enemies : Teleport3Enemies
{ }
