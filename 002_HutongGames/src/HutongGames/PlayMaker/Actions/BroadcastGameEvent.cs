/*
 * Broadcasts the assigned GameEvent through GameEventBroadcaster when one is set, and finishes
 * either way.
 */
namespace HutongGames.PlayMaker.Actions
{
	public class BroadcastGameEvent : FsmStateAction
	{
		public GameEvent GameEvent;

		public override void Reset()
		{
			base.Reset();
		}

		public override void OnEnter()
		{
			if (GameEvent != null)
			{
				GameEventBroadcaster.Broadcast(GameEvent);
			}

			Finish();
		}
	}
}
