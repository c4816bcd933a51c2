// Stand-in for the engine's navigation (UnityEngine.AI.NavMesh, NavMeshAgent, NavMeshHit): written from this project's callers; the walkable surface is the ground plane y = 0.
namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position;
        public float distance;
        public bool hit;
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            float d = Mathf.Abs(sourcePosition.y);
            hit = new NavMeshHit { hit = (areaMask & 1) != 0 && d <= maxDistance };
            hit.position = hit.hit ? new Vector3(sourcePosition.x, 0, sourcePosition.z) : new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);
            hit.distance = hit.hit ? d : float.PositiveInfinity;
            return hit.hit;
        }
    }

    public partial class NavMeshAgent : Behaviour
    {
        Vector3 target;
        public float speed = 3.5f;
        public bool hasPath { get; private set; }
        public Vector3 destination { get { return hasPath ? target : transform.position; } set { SetDestination(value); } }

        public bool SetDestination(Vector3 position)
        {
            if (!NavMesh.SamplePosition(position, out var h, float.PositiveInfinity, NavMesh.AllAreas)) return false;
            target = h.position;
            hasPath = true;
            return true;
        }

        void Update()
        {
            var p = transform.position;
            var to = new Vector3(target.x - p.x, 0, target.z - p.z);
            float d = to.magnitude;
            if (hasPath && d > 1e-5f) transform.position = p + to / d * Mathf.Min(speed * Time.deltaTime, d);
        }
    }
}
