/*
 * Invokes a UnityEvent with this GameObject when the component is destroyed. GOEvent is the
 * serializable event type shared with the enable and disable helpers.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class GOEvent : UnityEvent<GameObject> { }

public class OnDestroyEvent : MonoBehaviour 
{
	[SerializeField] public GOEvent onFocus = new GOEvent();

	void OnDestroy() 
	{
		if (onFocus != null) onFocus.Invoke(gameObject);
	}
}
