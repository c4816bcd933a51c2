/*
 * Restarts the current scene by way of the "Reloading" scene, after saving the active scene's name
 * in the global LoadLevel.
 */
using UnityEngine.SceneManagement;

namespace HutongGames.PlayMaker.Actions
{
	public class ReloadScene : FsmStateAction
	{
		public override void OnEnter()
		{
			base.OnEnter();
		
			PlayMakerGlobals.Instance.Variables.GetFsmString("LoadLevel").Value = SceneManager.GetActiveScene().name;
			SceneManager.LoadScene("Reloading");
		}
	}
}
