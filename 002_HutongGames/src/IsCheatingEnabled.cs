/*
 * Broadcasts one of two events depending on whether DebugShortcuts reports debug mode as enabled.
 */
using HutongGames.PlayMaker;

public class IsCheatingEnabled : FsmStateAction
{
	public FsmEvent sendEventIfTrue;
	public FsmEvent sendEventIfFalse;

	public override void OnEnter()
	{
		if (DebugShortcuts.DebugModeEnabled)
		{
			Fsm.BroadcastEvent(sendEventIfTrue, false);
		}
		else
		{
			Fsm.BroadcastEvent(sendEventIfFalse, false);
		}
	}
}
