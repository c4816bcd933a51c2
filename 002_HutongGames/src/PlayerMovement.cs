/*
 * Moves a NavMeshAgent to tapped ground. Each tap is cast from the main camera onto the y = 0
 * plane, and the hit point is snapped to the nearest navmesh point within 1000 units.
 */
using UnityEngine;
using UnityEngine.AI;

[RequireComponent(typeof(NavMeshAgent))]
public class PlayerMovement : MonoBehaviour
{
    private NavMeshAgent agent;


    private void Awake()
    {
        agent = GetComponent<NavMeshAgent>();
        // The handler is added in Awake and removed only in OnDestroy, so taps still move the
        // agent while the component is disabled.
        GameInput.PointerTap += GameInput_PointerTap;
    }

    private void OnDestroy()
    {
        GameInput.PointerTap -= GameInput_PointerTap;
    }

    private void GameInput_PointerTap(Vector2 pointerPosition, int pointerID)
    {
        Ray ray = Camera.main.ScreenPointToRay(pointerPosition);
        Plane plane = new Plane(Vector3.up, Vector3.zero);
        float dist = 0f;

        // A ray parallel to the plane or pointing away from it returns false, and the tap is
        // ignored.
        if (plane.Raycast(ray, out dist))
        {
            Vector3 worldPosition = ray.GetPoint(dist);
            NavMeshHit hit;
            NavMesh.SamplePosition(worldPosition, out hit, 1000f, NavMesh.AllAreas);

            // If no navmesh point lies within range, the agent keeps its current destination.
            if (hit.hit)
            {
                agent.SetDestination(hit.position);
            }
        }
    }
}
