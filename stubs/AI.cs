// Stand-in for Unity's navigation (UnityEngine.AI): the NavMesh is the ground plane y = 0, and an agent
// walks straight toward its destination at its speed, facing where it goes. Not Unity.
namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position;
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        /// <summary>The nearest point of the ground plane, if it lies within maxDistance.</summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = new Vector3(sourcePosition.x, 0, sourcePosition.z) };
            return System.Math.Abs(sourcePosition.y) <= maxDistance;
        }
    }

    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float stoppingDistance = 0;
        public Vector3 velocity;
        private Vector3 destination;
        private bool hasPath, isStopped;

        public bool isOnNavMesh => System.Math.Abs(transform.position.y) < 0.01f;
        public float remainingDistance => hasPath ? Vector3.Distance(transform.position, destination) : 0;

        public bool SetDestination(Vector3 target)
        {
            destination = new Vector3(target.x, 0, target.z);
            hasPath = true;
            return true;
        }

        public void Resume() { isStopped = false; }
        public void Stop() { isStopped = true; }
        public void ResetPath() { hasPath = false; }

        internal void Move(float deltaTime)
        {
            var toGo = hasPath && !isStopped && isActiveAndEnabled ? destination - transform.position : Vector3.zero;
            float step = System.Math.Min(speed * deltaTime, toGo.magnitude);
            velocity = toGo.normalized * (step / deltaTime);
            if (step <= 0)
                return;
            transform.rotation = Quaternion.LookRotation(toGo);
            transform.position = step < toGo.magnitude ? transform.position + toGo.normalized * step : destination;
        }
    }
}
