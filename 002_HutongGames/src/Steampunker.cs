/*
 * On start, opens one of two store links: one when the device model contains "iPad", the other on
 * every other device.
 */
using UnityEngine;

public class Steampunker : MonoBehaviour
{


	// Use this for initialization
	void Start()
	{
		if( SystemInfo.deviceModel.Contains( "iPad" ) )
		{
			Application.OpenURL( "https://itunes.apple.com/us/app/steampunker-steampunk-adventure/id876873887?mt=8" );
		}
		else
		{
			Application.OpenURL( "https://itunes.apple.com/us/app/steampunker-steampunk-adventure/id927359460?mt=8" );
		}
	}

}
