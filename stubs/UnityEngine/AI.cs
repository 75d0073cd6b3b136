// Stand-in for the Unity engine API (UnityEngine.AI: NavMeshAgent, NavMeshPath, NavMeshObstacle): there is no
// navigation mesh, no pathfinding and no avoidance. A path is the straight line to its target. Each frame, after
// Update and the coroutines (as Unity moves agents before LateUpdate), StandInPlayer steps the agents: an enabled
// agent on an active object walks its transform straight toward its destination at its speed until it is within
// its stopping distance, and turns to face where it walks when updateRotation is set. Disabling an agent drops its
// destination. The only avoidance: an agent stops short of an enabled obstacle (a person standing) in its way,
// unless it already overlaps it. Obstacles otherwise only keep their values.
using System.Collections.Generic;
using System.Linq;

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
		/// <summary>The last step's movement per second (the code may set it; the next step replaces it).</summary>
		public Vector3 velocity { get; set; }

		/// <summary>Paths are made at once: never pending.</summary>
		public bool pathPending {
			get { return false; }
		}

		/// <summary>The straight distance to the destination; 0 without one or when within a millimetre of it.</summary>
		public float remainingDistance {
			get {
				float distance = hasDestination ? Vector3.Distance(transform.position, agentDestination) : 0f;
				return distance < 0.001f ? 0f : distance;
			}
		}

		/// <summary>At the agent's speed straight towards the destination, zero once within the stopping distance.</summary>
		public Vector3 desiredVelocity {
			get {
				if (!hasDestination || !isActiveAndEnabled || remainingDistance <= stoppingDistance)
					return Vector3.zero;
				return (agentDestination - transform.position).normalized * speed;
			}
		}

		/// <summary>Moves every enabled agent on an active object one step of deltaTime seconds toward its destination.</summary>
		internal static void Step(IEnumerable<GameObject> objects, float deltaTime) {
			List<NavMeshObstacle> obstacles = objects.SelectMany(go => go.components.OfType<NavMeshObstacle>()).Where(o => !o.destroyed && o.isActiveAndEnabled).ToList();
			foreach (NavMeshAgent agent in objects.SelectMany(go => go.components.OfType<NavMeshAgent>()).ToList()) {
				if (agent.destroyed || !agent.isActiveAndEnabled) {
					agent.hasDestination = false;
					agent.velocity = Vector3.zero;
					continue;
				}
				Vector3 move = agent.desiredVelocity * deltaTime;
				if (move.magnitude > agent.remainingDistance)
					move = agent.agentDestination - agent.transform.position;
				if (obstacles.Any(o => o.gameObject != agent.gameObject && InTheWay(agent, move, o.transform.position)))
					move = Vector3.zero;
				agent.velocity = deltaTime > 0f ? move / deltaTime : Vector3.zero;
				if (move == Vector3.zero)
					continue;
				agent.transform.position += move;
				if (agent.updateRotation && new Vector3(move.x, 0f, move.z) != Vector3.zero)
					agent.transform.rotation = Quaternion.LookRotation(new Vector3(move.x, 0f, move.z));
			}
		}

		/// <summary>Whether the move would bring the agent within a body's width of the place ahead of it on its line.</summary>
		private static bool InTheWay(NavMeshAgent agent, Vector3 move, Vector3 place) {
			Vector3 line = new Vector3(move.x, 0f, move.z), to = place - agent.transform.position;
			to.y = 0f;
			if (line == Vector3.zero)
				return false;
			// A body's width: the agent's radius and a person's (the people's capsules are 0.2 m).
			float ahead = Vector3.Dot(to, line.normalized), reach = agent.radius + 0.2f;
			return (to - line.normalized * ahead).magnitude < reach && ahead >= reach && ahead - line.magnitude < reach;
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
