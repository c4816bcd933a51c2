/*
 * DestroyRays destroys every active GameObject tagged Ray that exists when it is called.
 */
using UnityEngine;

public class DestroyRay : MonoBehaviour
{
	GameObject[] gameObjects;

	public void DestroyRays()
	{
		gameObjects = GameObject.FindGameObjectsWithTag("Ray");
		for(int i = 0; i < gameObjects.Length; i++)
			Destroy(gameObjects[i]);
	}
}
