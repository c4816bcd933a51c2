/*
 * Sets every listed button's interactable flag to Activate, then finishes immediately.
 */
using UnityEngine.UI;

namespace HutongGames.PlayMaker.Actions
{
	public class ActivateUIButtons : FsmStateAction
	{
		public Button[] Buttons;
		public FsmBool Activate;

		public override void OnEnter()
		{
			foreach (var button in Buttons)
			{
				button.interactable = Activate.Value;
			}

			Finish();
		}
	}
}
