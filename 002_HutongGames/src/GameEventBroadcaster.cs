using System;

/// <summary>
/// The static implementation of our <see cref="GameEvent"/> broadcaster. This is a static class so you can attach events and manifest
/// broadcasts from anywhere, as long as you have a reference to a <see cref="GameEvent"/>.
/// </summary>
public static class GameEventBroadcaster
{
	/// <summary>
	/// Delegate type for the Broadcaster Event.
	/// </summary>
	/// <param name="e"></param>
	public delegate void BroadcasterEventHandler( GameEvent e );

	/// <summary>
	/// The event that all event listeners are subscribed to.
	/// </summary>
	public static event BroadcasterEventHandler EventBroadcasted;

	/// <summary>
	/// Instantiate a broadcast for the event that was called on.
	/// </summary>
	/// <param name="e"></param>
	public static void Broadcast( GameEvent e )
	{
		// Make sure that the event isn't null, then invoke it.
		if ( EventBroadcasted != null )
		{
			// Listeners run synchronously in subscription order; an exception in one stops the
			// rest.
			EventBroadcasted( e );
		}
	}
}
