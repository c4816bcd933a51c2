using UnityEngine;

/// <summary>
/// Empty behaviour; it does nothing in either callback.
/// </summary>
public class NewBehaviourScript : MonoBehaviour 
{

	// Use this for initialization
	void Start () 
    {
		
	}
	
	// Update is called once per frame
	void Update () 
    {
	}
}
