using UnityEngine;

/// <summary>
/// ScriptableObject used to broadcast missions, dialogue and other game events.
/// </summary>
[CreateAssetMenu( fileName = "New Game Event", menuName = "Ralsatra/Game Event", order = 101 )]
public class GameEvent : ScriptableObject
{
	#region Public Properties
	/// <summary>
	/// Listeners compare events by this value. It comes from string.GetHashCode, so it should not
	/// be saved across runs, and two different IDs can share a value.
	/// </summary>
	public int UniqueEventID { get { return this.hashedID; } }
	#endregion

	#region Member Variables
	/// <summary>
	/// The unique ID of this event.
	/// </summary>
	[SerializeField]
	private string uniqueEventID;

	/// <summary>
	/// The hashed int version of the unique ID string for faster hash comparisons.
	/// </summary>
	private int hashedID;
	#endregion

	#region Unity Methods
	/// <summary>
	/// Hash the unique ID on enable.
	/// </summary>
	private void OnEnable()
	{
		HashIDValue();
	}

	/// <summary>
	/// Hash the unique ID every time the value is validated.
	/// </summary>
	private void OnValidate()
	{
		HashIDValue();
	}
	#endregion

	/// <summary>
	/// Perform the hash function on the unique ID and store it in the hashedID field.
	/// </summary>
	private void HashIDValue()
	{
		// Rehashed on enable and on inspector edits, so the ID and its hash stay in step.
		this.hashedID = this.uniqueEventID.GetHashCode();
	}
}
