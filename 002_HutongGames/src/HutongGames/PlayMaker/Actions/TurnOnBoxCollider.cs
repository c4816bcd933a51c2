/*
 * Sets the enabled and isTrigger flags of the target's collider from the two FsmBool values; Reset
 * defaults them to enabled and not a trigger.
 */
namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.GameObject)]
	public class TurnOnBoxCollider : FsmStateAction
	{
		public FsmOwnerDefault target;

		public FsmBool enabledValue;
		public FsmBool triggerValue;
		[Tooltip("Repeat this action every frame. Useful if Activate changes over time.")]
		public bool everyFrame;
		
		public override void Reset()
		{
			target = null;
			enabledValue = true;
			triggerValue = false;
		}

		public override void OnEnter()
		{
			SetBool();

			// With everyFrame set, OnUpdate re-applies both flags until the state exits.
			if (!everyFrame)
			{
				Finish();
			}
		}

		public override void OnUpdate()
		{
			SetBool();
		}

		private void SetBool()
		{
			var go = Fsm.GetOwnerDefaultTarget(target);
			// Takes the first Collider of any type, not only a BoxCollider, and writes both flags
			// on every call.
			var targetCollider = go.GetComponent<UnityEngine.Collider>();

			targetCollider.enabled = enabledValue.Value;
			targetCollider.isTrigger = triggerValue.Value;
		}
	}
}
