/*
 * Sets the alpha of the target's SpriteRenderer, once, or every frame while the state is active
 * when everyFrame is set.
 */
namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.GameObject)]
	public class SetSpriteAlpha : FsmStateAction
	{
		public FsmOwnerDefault target;

		public FsmFloat alpha;
		[Tooltip("Repeat this action every frame. Useful if Activate changes over time.")]
		public bool everyFrame;
		
		public override void Reset()
		{
			target = null;
			alpha = 0f;
			everyFrame = false;
		}

		public override void OnEnter()
		{
			SetAlpha();

			if (!everyFrame)
			{
				Finish();
			}
		}

		public override void OnUpdate()
		{
			SetAlpha();
		}

		private void SetAlpha()
		{
			var go = Fsm.GetOwnerDefaultTarget(target);
			var spriteRenderer = go.GetComponent<UnityEngine.SpriteRenderer>();

			// Color is a struct, so the copy is edited and assigned back; red, green and blue keep
			// their values.
			var color = spriteRenderer.color;
			color.a = alpha.Value;
			spriteRenderer.color = color;
		}
	}
}
