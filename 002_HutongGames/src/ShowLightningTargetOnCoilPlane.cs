/*
 * Keeps a lightning bolt's end on a camera-facing plane through the coil. On enable it swaps the
 * bolt's own target for a hidden proxy transform. Every LateUpdate then moves the proxy to where
 * the real target projects onto that plane along the camera's view axis, with an optional glow
 * following it. OnDisable hands the real target back.
 */
using Lightning;
using UnityEngine;

[RequireComponent(typeof(LightningObject))]
public class ShowLightningTargetOnCoilPlane : MonoBehaviour
{
	public GameObject HitGlowPrefab;

	private LightningObject lightning;
	private Transform baseTarget;
	private Transform target;

	private Vector3 cameraForwardAxis;
	private Plane coilPlane;

	private Transform glowTransform;

	private void OnEnable()
	{
		lightning = GetComponent<LightningObject>();
		baseTarget = lightning.Target;

		target = new GameObject( name + ": Spark Target" ).transform;
		target.hideFlags = HideFlags.HideInHierarchy;
		lightning.Target = target;

		// The camera axis is read once per enable, so the plane doesn't follow later camera turns.
		cameraForwardAxis = Camera.main.transform.forward;
		coilPlane = new Plane( cameraForwardAxis, transform.position );

		if( HitGlowPrefab != null )
		{
			glowTransform = Instantiate( HitGlowPrefab, transform ).transform;
		}
		else
		{
			Debug.LogError( "No reference for hit glow prefab on tesla coil spark!" );
		}

		SetTargetPosition();
	}

	private void OnDisable()
	{
		// Gives the lightning its own target back and drops the proxy and glow; OnEnable makes new ones.
		lightning.Target = baseTarget;
		Destroy( target.gameObject );
		if( glowTransform != null )
		{
			Destroy( glowTransform.gameObject );
		}
	}

	private void LateUpdate()
	{
		SetTargetPosition();	
	}

	private void SetTargetPosition()
	{
		Ray r = new Ray( baseTarget.transform.position, -cameraForwardAxis );

		float outRayDistance;
		// The bool result is ignored. When the target is on the camera side, the reported distance
		// is negative, and GetPoint with it still lands on the plane.
		coilPlane.Raycast( r, out outRayDistance );

		Vector3 point = r.GetPoint( outRayDistance );
		target.transform.position = point;

		if( glowTransform != null )
		{
			// The glow sits 10 units from the proxy toward the camera, with a fixed rotation.
			glowTransform.position = target.transform.position - cameraForwardAxis * 10f;
			glowTransform.eulerAngles = new Vector3( 45f, 45f, 0 );
		}
	}
}
