// Stand-in for the Unity engine API (physics: Collider and its shapes, Rigidbody, Collision, Physics, RaycastHit,
// LayerMask, Bounds): no rigid-body dynamics. A collider's bounds are the axis-aligned box around its shape placed by
// its transform. Each frame, before Update, StandInPlayer steps the overlaps between enabled colliders on active
// objects: a pair that overlaps sends OnTriggerEnter/Stay/Exit when either is a trigger, otherwise
// OnCollisionEnter/Stay/Exit, to the MonoBehaviours on both objects. As in Unity, a trigger pair needs a Rigidbody on
// one side and a collision pair a non-kinematic one; a destroyed, disabled or deactivated collider simply stops.
// The queries (Raycast, RaycastAll, SphereCastAll, OverlapSphere, OverlapBox) test those boxes, by layer mask.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	/// <summary>An axis-aligned box.</summary>
	public struct Bounds {
		private Vector3 boundsCenter, boundsExtents;

		public Bounds(Vector3 center, Vector3 size) {
			boundsCenter = center;
			boundsExtents = size * 0.5f;
		}

		public Vector3 size {
			get { return boundsExtents * 2f; }
		}

		public Vector3 min {
			get { return boundsCenter - boundsExtents; }
		}

		public Vector3 max {
			get { return boundsCenter + boundsExtents; }
		}

		/// <summary>True when the point is inside the box or on its faces.</summary>
		public bool Contains(Vector3 point) {
			Vector3 low = min, high = max;
			return point.x >= low.x && point.x <= high.x && point.y >= low.y && point.y <= high.y && point.z >= low.z && point.z <= high.z;
		}

		/// <summary>Grows the box to take in the point.</summary>
		private void Encapsulate(Vector3 point) {
			Vector3 low = min, high = max;
			low = new Vector3(Mathf.Min(low.x, point.x), Mathf.Min(low.y, point.y), Mathf.Min(low.z, point.z));
			high = new Vector3(Mathf.Max(high.x, point.x), Mathf.Max(high.y, point.y), Mathf.Max(high.z, point.z));
			boundsCenter = (low + high) * 0.5f;
			boundsExtents = (high - low) * 0.5f;
		}

		/// <summary>The world box around a local box (center, size) placed by a transform.</summary>
		internal static Bounds Around(Transform transform, Vector3 localCenter, Vector3 localSize) {
			Vector3 half = localSize * 0.5f;
			var bounds = new Bounds(transform.TransformPoint(localCenter), Vector3.zero);
			for (int i = 0; i < 8; i++) {
				var corner = new Vector3((i & 1) == 0 ? -half.x : half.x, (i & 2) == 0 ? -half.y : half.y, (i & 4) == 0 ? -half.z : half.z);
				bounds.Encapsulate(transform.TransformPoint(localCenter + corner));
			}
			return bounds;
		}
	}

	public class Collider : Component {
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

		/// <summary>The Rigidbody on the collider's object or its nearest parent with one; null for a static collider.</summary>
		internal Rigidbody Body {
			get { return GetComponentInParent<Rigidbody>(); }
		}

		/// <summary>Enabled, not destroyed, on an active object of the running game.</summary>
		internal bool Live {
			get { return enabled && !destroyed && gameObject != null && !gameObject.destroyed && !gameObject.isAsset && gameObject.activeInHierarchy; }
		}

		/// <summary>The world box around the collider's shape; a point at the transform for a shapeless collider.</summary>
		public Bounds bounds {
			get { return Around(); }
		}

		internal virtual Bounds Around() {
			return new Bounds(transform.position, Vector3.zero);
		}
	}

	public class BoxCollider : Collider {
		public Vector3 center { get; set; } = Vector3.zero;
		public Vector3 size { get; set; } = Vector3.one;

		internal override Bounds Around() {
			return Bounds.Around(transform, center, size);
		}
	}

	public class SphereCollider : Collider {
		public Vector3 center { get; set; } = Vector3.zero;
		public float radius { get; set; } = 0.5f;

		internal override Bounds Around() {
			return Bounds.Around(transform, center, Vector3.one * (2f * radius));
		}
	}

	/// <summary>An upright capsule (along the local Y axis); its box is radius wide and height tall.</summary>
	public class CapsuleCollider : Collider {
		public Vector3 center { get; set; } = Vector3.zero;
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;

		internal override Bounds Around() {
			return Bounds.Around(transform, center, new Vector3(2f * radius, Mathf.Max(height, 2f * radius), 2f * radius));
		}
	}

	public enum RigidbodyInterpolation { None = 0, Interpolate = 1, Extrapolate = 2 }

	public class Rigidbody : Component {
		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }
		public RigidbodyInterpolation interpolation { get; set; }
	}

	/// <summary>A contact between two overlapping non-trigger colliders: the other side's.</summary>
	public class Collision {
		public Transform transform { get; internal set; }
	}

	public struct RaycastHit {
		public Collider collider { get; internal set; }
		public Transform transform { get; internal set; }
		public Vector3 point { get; internal set; }
		public float distance { get; internal set; }
	}

	/// <summary>The boxes of the live colliders: queries against them and the per-frame overlap messages.</summary>
	public static class Physics {
		/// <summary>Every layer but "Ignore Raycast", the default mask of the casts.</summary>
		private const int DefaultRaycastLayers = ~(1 << 2);
		private const int AllLayers = ~0;

		/// <summary>The pairs that overlapped at the last step, each with whether it was a trigger pair.</summary>
		private static Dictionary<(Collider, Collider), bool> touching = new Dictionary<(Collider, Collider), bool>();

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) {
			return Cast(origin, direction, 0f, maxDistance, layerMask).Any();
		}

		/// <summary>The nearest hit along the ray.</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) {
			hitInfo = Cast(origin, direction, 0f, maxDistance, layerMask).OrderBy(h => h.distance).FirstOrDefault();
			return hitInfo.collider != null;
		}

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) {
			return Cast(origin, direction, 0f, maxDistance, layerMask).ToArray();
		}

		/// <summary>The ray against the boxes grown by the radius.</summary>
		public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance) {
			return Cast(origin, direction, radius, maxDistance, DefaultRaycastLayers).ToArray();
		}

		/// <summary>The colliders whose box comes within the radius of the position.</summary>
		public static Collider[] OverlapSphere(Vector3 position, float radius) {
			return Colliders(AllLayers).Where(c => {
				Bounds b = c.bounds;
				Vector3 low = b.min, high = b.max;
				var nearest = new Vector3(Mathf.Clamp(position.x, low.x, high.x), Mathf.Clamp(position.y, low.y, high.y), Mathf.Clamp(position.z, low.z, high.z));
				return (nearest - position).sqrMagnitude <= radius * radius;
			}).ToArray();
		}

		/// <summary>The colliders whose box meets the unrotated box.</summary>
		public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents) {
			var box = new Bounds(center, halfExtents * 2f);
			return Colliders(AllLayers).Where(c => Meet(box, c.bounds)).ToArray();
		}

		private static IEnumerable<Collider> Colliders(int layerMask) {
			return StandInPlayer.LiveObjects.Where(go => go.activeInHierarchy && (layerMask & (1 << go.layer)) != 0)
				.SelectMany(go => go.components.OfType<Collider>()).Where(c => c.Live);
		}

		private static bool Meet(Bounds a, Bounds b) {
			Vector3 aLow = a.min, aHigh = a.max, bLow = b.min, bHigh = b.max;
			return aLow.x <= bHigh.x && bLow.x <= aHigh.x && aLow.y <= bHigh.y && bLow.y <= aHigh.y && aLow.z <= bHigh.z && bLow.z <= aHigh.z;
		}

		/// <summary>
		/// Every collider box (grown by the radius) the ray enters within maxDistance, by the slab test; as in Unity,
		/// a ray (radius 0) doesn't hit a collider it starts inside.
		/// </summary>
		private static IEnumerable<RaycastHit> Cast(Vector3 origin, Vector3 direction, float radius, float maxDistance, int layerMask) {
			Vector3 dir = direction.normalized;
			foreach (Collider collider in Colliders(layerMask).ToList()) {
				Bounds b = collider.bounds;
				Vector3 low = b.min - Vector3.one * radius, high = b.max + Vector3.one * radius;
				float near = 0f, far = maxDistance;
				for (int axis = 0; axis < 3 && near <= far; axis++) {
					if (Mathf.Abs(dir[axis]) < 1e-6f) {
						if (origin[axis] < low[axis] || origin[axis] > high[axis])
							far = -1f;
						continue;
					}
					float t1 = (low[axis] - origin[axis]) / dir[axis], t2 = (high[axis] - origin[axis]) / dir[axis];
					near = Mathf.Max(near, Mathf.Min(t1, t2));
					far = Mathf.Min(far, Mathf.Max(t1, t2));
				}
				if (near <= far && !(radius == 0f && b.Contains(origin)))
					yield return new RaycastHit { collider = collider, transform = collider.transform, point = origin + dir * near, distance = near };
			}
		}

		/// <summary>Forgets the overlaps, as a closed game.</summary>
		internal static void Reset() {
			touching = new Dictionary<(Collider, Collider), bool>();
		}

		/// <summary>
		/// Sends the overlap messages of this frame: Enter for pairs that began to overlap, Stay for those still
		/// overlapping, Exit for those that stopped while both colliders are still live.
		/// </summary>
		internal static void Step() {
			List<Collider> colliders = Colliders(AllLayers).ToList();
			var boxes = colliders.Select(c => c.bounds).ToList();
			var bodies = colliders.Select(c => c.Body).ToList();
			var now = new Dictionary<(Collider, Collider), bool>();
			for (int i = 0; i < colliders.Count; i++) {
				for (int j = i + 1; j < colliders.Count; j++) {
					if (colliders[i].gameObject == colliders[j].gameObject || (bodies[i] != null && bodies[i] == bodies[j]))
						continue;
					bool trigger = colliders[i].isTrigger || colliders[j].isTrigger;
					bool moving = trigger ? bodies[i] != null || bodies[j] != null
						: (bodies[i] != null && !bodies[i].isKinematic) || (bodies[j] != null && !bodies[j].isKinematic);
					if (moving && Meet(boxes[i], boxes[j]))
						now[(colliders[i], colliders[j])] = trigger;
				}
			}
			Dictionary<(Collider, Collider), bool> before = touching;
			touching = now;
			foreach (KeyValuePair<(Collider, Collider), bool> pair in before)
				if (!now.ContainsKey(pair.Key) && pair.Key.Item1.Live && pair.Key.Item2.Live)
					Send(pair.Key.Item1, pair.Key.Item2, pair.Value, "Exit");
			foreach (KeyValuePair<(Collider, Collider), bool> pair in now)
				if (pair.Key.Item1.Live && pair.Key.Item2.Live)
					Send(pair.Key.Item1, pair.Key.Item2, pair.Value, before.TryGetValue(pair.Key, out bool wasTrigger) && wasTrigger == pair.Value ? "Stay" : "Enter");
		}

		/// <summary>Calls OnTrigger&lt;phase&gt;(other collider) or OnCollision&lt;phase&gt;(Collision) on both objects' behaviours.</summary>
		private static void Send(Collider a, Collider b, bool trigger, string phase) {
			foreach ((Collider self, Collider other) in new[] { (a, b), (b, a) }) {
				object argument = trigger ? (object)other : new Collision { transform = other.transform };
				foreach (MonoBehaviour behaviour in self.gameObject.components.OfType<MonoBehaviour>().ToList())
					if (!behaviour.destroyed && self.Live)
						StandInPlayer.CallMessage(behaviour, (trigger ? "OnTrigger" : "OnCollision") + phase, argument);
			}
		}
	}

	public struct LayerMask {
		/// <summary>The built-in layers and, from 8, the user layers the code names (the project's layer settings).</summary>
		private static readonly Dictionary<string, int> layers = new Dictionary<string, int> {
			{ "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 },
			{ "Person", 8 }, { "Player", 9 }, { "FireActivator", 10 }, { "BraceTarget", 11 }
		};

		/// <summary>The layer's number; -1 for a name that is no layer.</summary>
		public static int NameToLayer(string layerName) {
			return layerName != null && layers.TryGetValue(layerName, out int layer) ? layer : -1;
		}
	}
}
