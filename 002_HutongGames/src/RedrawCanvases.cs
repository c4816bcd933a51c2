/*
 * Forces a canvas update at once, then finishes in the same frame.
 */
using UnityEngine;

public class RedrawCanvases : HutongGames.PlayMaker.FsmStateAction
{
	public override void OnEnter()
	{
		Canvas.ForceUpdateCanvases();
		Finish();
	}
}
