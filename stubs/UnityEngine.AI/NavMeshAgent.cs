// Stand-in for Unity's navigation: an agent walks straight to its destination on the ground plane.
using System.Collections.Generic;

namespace UnityEngine.AI
{
    public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }

    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        [System.NonSerialized] Vector3? destination;

        public bool isOnNavMesh => enabled && gameObject.activeInHierarchy;
        public NavMeshPathStatus pathStatus => NavMeshPathStatus.PathComplete;

        public float remainingDistance
        {
            get
            {
                if (destination is not Vector3 d) return 0;
                var p = transform.position;
                return Vector3.Distance(new Vector3(p.x, 0, p.z), new Vector3(d.x, 0, d.z));
            }
        }

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            return true;
        }

        public void ResetPath() => destination = null;

        internal static void Step()
        {
            foreach (var agent in EngineLoop.All<NavMeshAgent>())
            {
                if (!agent.enabled || agent.destination is not Vector3 d) continue;
                var p = agent.transform.position;
                var to = new Vector3(d.x - p.x, 0, d.z - p.z);
                float step = agent.speed * Time.deltaTime;
                // Walks in a straight line at full speed and keeps its height, with no path,
                // acceleration or stopping distance, unlike Unity's agent.
                agent.transform.position = p + (to.magnitude <= step ? to : to.normalized * step);
            }
        }
    }
}
