// Stand-in for the Unity engine API (physics: Collider and its shapes, Rigidbody, Collision, Physics, RaycastHit,
// LayerMask, Bounds): nothing is simulated and no trigger or collision message is sent. Colliders and bodies keep
// the values set; a collider's bounds are its shape placed by its transform; the queries hit nothing.
using System.Collections.Generic;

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

	public class CapsuleCollider : Collider {
		public float radius { get; set; } = 0.5f;
	}

	public enum RigidbodyInterpolation { None = 0, Interpolate = 1, Extrapolate = 2 }

	public class Rigidbody : Component {
		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }
		public RigidbodyInterpolation interpolation { get; set; }
	}

	/// <summary>A contact; none happens here, as nothing is simulated.</summary>
	public class Collision {
		public Transform transform { get; internal set; }
	}

	public struct RaycastHit {
		public Transform transform { get; internal set; }
		public float distance { get; internal set; }
	}

	/// <summary>No physics world: every query hits nothing.</summary>
	public static class Physics {
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) {
			return false;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) {
			hitInfo = default(RaycastHit);
			return false;
		}

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) {
			return new RaycastHit[0];
		}

		public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance) {
			return new RaycastHit[0];
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius) {
			return new Collider[0];
		}

		public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents) {
			return new Collider[0];
		}
	}

	public struct LayerMask {
		private static readonly Dictionary<string, int> layers = new Dictionary<string, int> {
			{ "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }
		};

		/// <summary>
		/// The layer's number. There are no project settings: the built-in layers keep their numbers and each other
		/// name gets the next free user layer (8 to 31) the first time it is asked for; -1 when they are used up.
		/// </summary>
		public static int NameToLayer(string layerName) {
			lock (layers) {
				if (layers.TryGetValue(layerName, out int layer))
					return layer;
				int next = 8 + layers.Count - 5;
				if (next > 31)
					return -1;
				layers[layerName] = next;
				return next;
			}
		}
	}
}
