// Stand-in for the Unity engine: NavMeshAgent, walking straight over flat ground to its destination.
namespace UnityEngine
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        /// <summary>
        /// MoveAll ignores acceleration and goes straight at full speed, unlike Unity's agent,
        /// which accelerates along a NavMesh path.
        /// </summary>
        public float acceleration = 8f;
        public float stoppingDistance;
        bool hasDestination;
        Vector3 target;

        public Vector3 destination
        {
            get { return hasDestination ? target : transform.position; }
            set { target = value; hasDestination = true; }
        }

        /// Distance left on the ground plane; 0 with no destination.
        public float remainingDistance
        {
            get
            {
                if (!hasDestination) return 0f;
                Vector3 d = target - transform.position;
                d.y = 0f;
                return d.magnitude;
            }
        }

        internal static void MoveAll(float dt)
        {
            foreach (NavMeshAgent a in FindObjectsOfType(typeof(NavMeshAgent)))
                if (a.enabled && a.hasDestination && a.remainingDistance > a.stoppingDistance)
                {
                    Vector3 goal = new Vector3(a.target.x, a.transform.position.y, a.target.z);
                    a.transform.position = Vector3.MoveTowards(a.transform.position, goal, a.speed * dt);
                }
        }
    }
}
