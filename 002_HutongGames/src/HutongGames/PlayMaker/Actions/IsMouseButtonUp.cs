/*
 * Sends sendEventIfTrue when the chosen mouse button is not held and sendEventIfFalse when it is.
 * The check runs once on entry and again every frame if everyFrame is set.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Input)]
	[Tooltip("Sends an Event when the specified Mouse Button is up.")]
	public class IsMouseButtonUp : FsmStateAction
	{
		[RequiredField]
		public MouseButton button;
		public FsmEvent sendEventIfTrue;
		public FsmEvent sendEventIfFalse;
		public FsmBool everyFrame;
	
		public override void Reset()
		{
			button = MouseButton.LeftMouse;
			sendEventIfTrue = null;
			sendEventIfFalse = null;
		}
	
		// Code that runs on entering the state.
		public override void OnEnter()
		{
			// "Up" here means not currently pressed rather than released this frame, so the true
			// event also fires for a button that was never pressed.
			bool result = !Input.GetMouseButton((int)button);
			if (result)
			{
				Fsm.Event(sendEventIfTrue);
			}
			else
			{
				Fsm.Event(sendEventIfFalse);
			}
		}
	
		// Code that runs every frame.
		public override void OnUpdate()
		{
			if (!everyFrame.Value)
			{
				return;
			}

			bool result = !Input.GetMouseButton((int) button);
			if (result)
			{
				Fsm.Event(sendEventIfTrue);
			}
			else
			{
				Fsm.Event(sendEventIfFalse);
			}
		}
	}
}
