// Stand-in for the Unity engine (headless): UnityEngine.AI navigation. There is no nav mesh and
// no obstacle: an agent walks straight to its destination at its speed, facing the way it goes.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        bool hasDestination;
        Vector3 destination;

        public float speed { get; set; } = 3.5f;
        public bool isStopped { get; set; }

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            hasDestination = true;
            return true;
        }

        internal void Step(float dt)
        {
            if (!hasDestination || isStopped || !isActiveAndEnabled) return;
            Vector3 toGoal = destination - transform.position;
            float distance = toGoal.magnitude;
            if (distance <= speed * dt)
            {
                transform.position = destination;
                hasDestination = false;
                return;
            }
            transform.position += toGoal / distance * speed * dt;
            var flat = new Vector3(toGoal.x, 0, toGoal.z);
            if (flat.magnitude > 1e-4f) transform.rotation = Quaternion.LookRotation(flat);
        }
    }

    public class NavMeshPath
    {
    }
}
