/// <summary>
/// Game actions that GameInput maps to named buttons.
/// </summary>
public enum InputAction
{
	Throw,
	Back,
	Inventory,
	Interact
}
