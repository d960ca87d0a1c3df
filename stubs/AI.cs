// Stand-in for Unity's navigation (UnityEngine.AI): an agent walks straight to its destination.
namespace UnityEngine.AI
{
	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f;
		public float stoppingDistance;
		Vector3 destination;
		bool hasPath;

		public bool SetDestination(Vector3 target)
		{
			destination = target;
			hasPath = true;
			return true;
		}

		internal override void Tick()
		{
			Vector3 d = destination - transform.position;
			float step = speed * Time.deltaTime, left = d.magnitude;
			if (!hasPath || left <= stoppingDistance) return;
			transform.position += left <= step ? d : d / left * step;
		}
	}
}
