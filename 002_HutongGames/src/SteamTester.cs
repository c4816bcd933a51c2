/*
 * On start, logs the Steam persona name, or a notice when SteamManager is not initialized.
 */
using Steamworks;
using UnityEngine;

public class SteamTester : MonoBehaviour
{
	private void Start()
	{
		if( !SteamManager.Initialized )
		{
			UnityEngine.Debug.Log( "Steam is not initialized." );
			return;
		}

		UnityEngine.Debug.Log( "Steam User Name: " + SteamFriends.GetPersonaName() );
	}
}
