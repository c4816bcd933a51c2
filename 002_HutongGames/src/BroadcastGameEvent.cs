using UnityEngine;

/// <summary>
/// Attach to a trigger, or mechanic to send a broadcast event.
/// </summary>
public class BroadcastGameEvent : MonoBehaviour
{
	#region Pulbic Variables
	/// <summary>
	/// Select the method of broadcasting.
	/// </summary>
	public BroadcastMethod	Method;

	/// <summary>
	/// Event to broadcast when triggered by <see cref="Method"/>
	/// </summary>
	public GameEvent		GameEvent;

	/// <summary>
	/// This tag is required for events triggered by <see cref="BroadcastMethod.OnTriggerEnter"/>
	/// </summary>
	public string			TriggerEnterTag = "Player";

	/// <summary>
	/// How many times should this event be broadcasted
	/// </summary>
	[Tooltip( "How many times should this event be broadcasted (default = 1)" )]
	public int BroadcastCount = 1;
	#endregion

	#region Methods
	/// <summary>
	/// Broadcast the event on method start if necessary.
	/// </summary>
	private void Start()
	{
		if ( Method == BroadcastMethod.Start )
		{
			Broadcast();
		}
	}

	/// <summary>
	/// Broadcast the event on enable if necessary.
	/// </summary>
	private void OnEnable()
	{
		// OnEnable fires on every re-enable, and Start fires only once per component.
		if ( Method == BroadcastMethod.OnEnable )
		{
			Broadcast();
		}
	}

	/// <summary>
	/// Broadcast the event on disable if necessary.
	/// </summary>
	private void OnDisable()
	{
		if ( Method == BroadcastMethod.OnDisable )
		{
			Broadcast();
		}
	}

	/// <summary>
	/// If the other collider colides with a trigger, and the broadcast method is <see cref="BroadcastMethod.OnTriggerEnter"/>,
	/// then broadcast the event if the other collider has a tag matching the trigger enter's tag.
	/// </summary>
	/// <param name="other"></param>
	private void OnTriggerEnter( Collider other )
	{
		// Needs a trigger collider on one of the two objects.
		if ( Method == BroadcastMethod.OnTriggerEnter && other.CompareTag( TriggerEnterTag ) )
		{
			Broadcast();
		}
	}

	/// <summary>
	/// Broadcast the event to any listeners.
	/// </summary>
	private void Broadcast()
	{
		// A count of 0 or less broadcasts nothing. Each pass runs every listener before the next
		// pass starts.
		for ( int i = 0; i < BroadcastCount; ++i )
		{
			GameEventBroadcaster.Broadcast( this.GameEvent );
		}
	}
	#endregion

	#region Types
	/// <summary>
	/// Broadcast method enum
	/// </summary>
	public enum BroadcastMethod
	{
		/// <summary>
		/// Unity stores this enum by its integer value, so reordering changes what existing
		/// components are set to.
		/// </summary>
		OnEnable,
		Start,
		OnDisable,
		OnTriggerEnter,
	}
	#endregion
}
