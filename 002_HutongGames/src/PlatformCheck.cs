/*
 * Holds a public _Platform string, and Start does nothing.
 */
using UnityEngine;

public class PlatformCheck : MonoBehaviour {
    public string _Platform;

	void Start () {
	    
	}
}
