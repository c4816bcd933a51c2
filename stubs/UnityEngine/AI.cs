// Stand-in for the engine's navigation (UnityEngine.AI.NavMesh, NavMeshAgent, NavMeshHit): written from this project's callers; the walkable surface is the ground plane y = 0.
namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position;
        public Vector3 normal;
        public float distance;
        public int mask;
        public bool hit;
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit();
            float d = Mathf.Abs(sourcePosition.y);
            if ((areaMask & 1) == 0 || d > maxDistance)
            {
                hit.position = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);
                hit.distance = float.PositiveInfinity;
                return false;
            }
            hit.position = new Vector3(sourcePosition.x, 0, sourcePosition.z);
            hit.normal = Vector3.up;
            hit.distance = d;
            hit.mask = 1;
            hit.hit = true;
            return true;
        }
    }

    public partial class NavMeshAgent : Behaviour
    {
        Vector3 target;
        public float speed = 3.5f;
        public float stoppingDistance;
        public bool isStopped { get; set; }
        public bool hasPath { get; private set; }
        public Vector3 velocity { get; private set; }
        public Vector3 destination { get { return hasPath ? target : transform.position; } set { SetDestination(value); } }

        public float remainingDistance
        {
            get { var p = transform.position; return hasPath ? new Vector2(target.x - p.x, target.z - p.z).magnitude : 0; }
        }

        public bool SetDestination(Vector3 position)
        {
            if (!NavMesh.SamplePosition(position, out var h, float.PositiveInfinity, NavMesh.AllAreas)) return false;
            target = h.position;
            hasPath = true;
            return true;
        }

        public void ResetPath() { hasPath = false; velocity = Vector3.zero; }
        public bool Warp(Vector3 position) { transform.position = position; ResetPath(); return true; }

        void OnDisable() { velocity = Vector3.zero; }

        void Update()
        {
            velocity = Vector3.zero;
            float dt = Time.deltaTime;
            if (!hasPath || isStopped || dt <= 0) return;
            var p = transform.position;
            var to = new Vector3(target.x - p.x, 0, target.z - p.z);
            float d = to.magnitude;
            if (d <= stoppingDistance || d < 1e-5f) return;
            float step = Mathf.Min(speed * dt, d - stoppingDistance);
            transform.position = p + to / d * step;
            velocity = to / d * (step / dt);
        }
    }
}
