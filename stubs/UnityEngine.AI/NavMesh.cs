// Plain stand-in for Unity's navigation (NavMesh, NavMeshAgent, NavMeshSurface), written for this project.
using System;
using System.Collections.Generic;

namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position;
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        // Built walkable boxes on x/z, each with its surface and top height.
        internal static readonly List<(NavMeshSurface surface, Vector3 min, Vector3 max)> areas =
            new List<(NavMeshSurface, Vector3, Vector3)>();

        static NavMesh()
        {
            EngineHost.Cleared += areas.Clear;
        }

        // Nearest point of a built area within maxDistance (measured on x/z).
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            areas.RemoveAll(a => a.surface == null);
            hit = default;
            float best = float.MaxValue;
            foreach (var a in areas)
            {
                float x = Math.Clamp(sourcePosition.x, a.min.x, a.max.x);
                float z = Math.Clamp(sourcePosition.z, a.min.z, a.max.z);
                float d = MathF.Sqrt((x - sourcePosition.x) * (x - sourcePosition.x) + (z - sourcePosition.z) * (z - sourcePosition.z));
                if (d <= maxDistance && d < best)
                {
                    best = d;
                    hit.position = new Vector3(x, a.max.y, z);
                }
            }
            return best < float.MaxValue;
        }
    }

    public class NavMeshSurface : MonoBehaviour
    {
        // The walkable area is this object's Renderer bounds, fixed when built.
        public void BuildNavMesh()
        {
            NavMesh.areas.RemoveAll(a => a.surface == this);
            Bounds b = GetComponent<Renderer>().bounds;
            NavMesh.areas.Add((this, b.min, b.max));
        }
    }

    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f, stoppingDistance;
        Vector3 target;
        bool hasTarget;
        float height;

        void Start()
        {
            height = transform.position.y;
        }

        public bool SetDestination(Vector3 target)
        {
            this.target = target;
            hasTarget = true;
            return true;
        }

        // Holds its object at its starting height (on the mesh) and walks straight on x/z toward
        // the destination, stopping on it or within stoppingDistance of it.
        void Update()
        {
            Vector3 p = transform.position;
            transform.position = p = new Vector3(p.x, height, p.z);
            if (!hasTarget)
            {
                return;
            }
            var d = new Vector3(target.x - p.x, 0, target.z - p.z);
            if (d.magnitude <= stoppingDistance)
            {
                return;
            }
            float step = speed * Time.deltaTime;
            transform.position = d.magnitude <= step ? new Vector3(target.x, p.y, target.z) : p + d.normalized * step;
        }
    }
}
