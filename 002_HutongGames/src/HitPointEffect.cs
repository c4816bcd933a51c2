/*
 * On start, registers this object's LayerTester with the LayerManager instance, if one exists.
 */
using UnityEngine;

public class HitPointEffect : MonoBehaviour
{
	private void Start ()
	{
		if( LayerManager.Instance != null )
		{
			LayerManager.Instance.AddMovingObject( GetComponent<LayerTester>() );
		}
	}
}
