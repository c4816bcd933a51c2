/*
 * Each frame writes the PlayMaker global bool Portrait: false for either landscape orientation and
 * true for any other value, including PortraitUpsideDown.
 */
using UnityEngine;

public class ScreenOrientationAction : MonoBehaviour 
{
	// Update is called once per frame
	void Update () 
    {
        ScreenOrientation orientation = Screen.orientation;

        if (orientation == ScreenOrientation.LandscapeLeft || orientation == ScreenOrientation.LandscapeRight)
        {
            HutongGames.PlayMaker.FsmVariables.GlobalVariables.GetFsmBool("Portrait").Value = false;
        }
        else
        {
            HutongGames.PlayMaker.FsmVariables.GlobalVariables.GetFsmBool("Portrait").Value = true;
        }
	}
}
