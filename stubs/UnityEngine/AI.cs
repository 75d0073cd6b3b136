// Stand-in for the Unity engine API (UnityEngine.AI: NavMeshAgent, NavMeshPath, NavMeshObstacle): there is no
// navigation mesh and nothing is moved. An agent keeps the values set; a path is the straight line to its target,
// and the agent's remaining distance and desired velocity are taken along that line.
namespace UnityEngine.AI {
	/// <summary>A path: here the straight line's ends, where it was asked from and the target.</summary>
	public sealed class NavMeshPath {
		internal Vector3[] pathCorners = new Vector3[0];
	}

	public class NavMeshAgent : Behaviour {
		private bool hasDestination;
		private Vector3 agentDestination;

		public float speed { get; set; } = 3.5f;
		public float stoppingDistance { get; set; }
		public float radius { get; set; } = 0.5f;
		public bool updateRotation { get; set; } = true;
		public Vector3 velocity { get; set; }

		/// <summary>Paths are made at once: never pending.</summary>
		public bool pathPending {
			get { return false; }
		}

		/// <summary>The straight distance to the destination; 0 without one.</summary>
		public float remainingDistance {
			get { return hasDestination ? Vector3.Distance(transform.position, agentDestination) : 0f; }
		}

		/// <summary>At the agent's speed straight towards the destination, zero once within the stopping distance.</summary>
		public Vector3 desiredVelocity {
			get {
				if (!hasDestination || !isActiveAndEnabled || remainingDistance <= stoppingDistance)
					return Vector3.zero;
				return (agentDestination - transform.position).normalized * speed;
			}
		}

		public bool SetDestination(Vector3 target) {
			agentDestination = target;
			hasDestination = true;
			return true;
		}

		/// <summary>Fills the path with the straight line from the agent to the target.</summary>
		public bool CalculatePath(Vector3 targetPosition, NavMeshPath path) {
			path.pathCorners = new[] { transform.position, targetPosition };
			return true;
		}

		/// <summary>Heads for the path's last corner.</summary>
		public bool SetPath(NavMeshPath path) {
			if (path.pathCorners.Length == 0)
				return false;
			return SetDestination(path.pathCorners[path.pathCorners.Length - 1]);
		}
	}

	public class NavMeshObstacle : Behaviour {
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
	}
}
