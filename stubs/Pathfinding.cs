// Stand-in for the A* pathfinding package's agents (Pathfinding.RichAITarget, RichAIHitPoint, DynamicGridObstacle): written from this project's callers; agents walk straight on the ground (XZ) toward their planned point.
using System;
using UnityEngine;
using UnityEngine.Events;

namespace Pathfinding
{
    public abstract class RichAIAgent : MonoBehaviour
    {
        public float maxSpeed = 5;
        public float endReachedDistance = 0.2f;
        public float repathRate = 0.5f;
        protected Vector3 planned;
        protected bool hasPlan;
        float sinceRepath = float.MaxValue;
        bool arrived, searching;

        public Vector3 Velocity { get; private set; }
        protected abstract bool SearchesPath { get; }
        protected abstract Vector3 Goal { get; }
        protected virtual void OnPathPlanned() { }
        protected virtual void OnArrived() { }

        public void UpdatePath()
        {
            sinceRepath = 0;
            if (!hasPlan || Vector3.Distance(Goal, planned) > endReachedDistance) arrived = false;
            planned = Goal;
            hasPlan = true;
            searching = true;
        }

        public void Teleport(Vector3 position)
        {
            transform.position = position;
            planned = position;
            hasPlan = false;
            Velocity = Vector3.zero;
            sinceRepath = float.MaxValue;
        }

        protected void OnDisable() { Velocity = Vector3.zero; }

        protected void Update()
        {
            float dt = Time.deltaTime;
            if (searching) { searching = false; OnPathPlanned(); }
            sinceRepath += dt;
            if (SearchesPath && sinceRepath >= repathRate) UpdatePath();
            Velocity = Vector3.zero;
            if (!hasPlan || dt <= 0) return;
            var p = transform.position;
            var to = new Vector3(planned.x - p.x, 0, planned.z - p.z);
            float d = to.magnitude;
            if (d > 1e-4f)
            {
                float step = Mathf.Min(maxSpeed * dt, d);
                transform.position = p + to / d * step;
                Velocity = to / d * (step / dt);
                d -= step;
            }
            if (d <= endReachedDistance && !arrived) { arrived = true; OnArrived(); }
        }
    }

    public partial class RichAITarget : RichAIAgent
    {
        Vector3 target;
        bool hasTarget;
        public bool canSearchPath = true;
        public UnityEvent targetReached = new UnityEvent();
        public Vector3 targetPosition { get { return hasTarget ? target : transform.position; } set { target = value; hasTarget = true; } }
        protected override bool SearchesPath { get { return canSearchPath && hasTarget; } }
        protected override Vector3 Goal { get { return targetPosition; } }
        protected override void OnArrived() { targetReached.Invoke(); }
    }

    public partial class RichAIHitPoint : RichAIAgent
    {
        Vector3 requested;
        bool hasRequest;
        public Vector3 RequestedDestination { get { return hasRequest ? requested : transform.position; } set { requested = value; hasRequest = true; } }
        public Vector3 DestinationPoint { get; private set; }
        public event Action PathRecalculated;
        protected override bool SearchesPath { get { return hasRequest; } }
        protected override Vector3 Goal { get { return RequestedDestination; } }
        protected override void OnPathPlanned()
        {
            DestinationPoint = planned;
            if (PathRecalculated != null) PathRecalculated();
        }
    }

    public partial class DynamicGridObstacle : MonoBehaviour { }
}
