using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Floor-plane measures, LOD group hiding and the logged random draws of the random scenario.
/// </summary>
public static class Utils {

	/// <summary>
	/// The renderers each hidden LOD group had switched on, so that showing the group again brings
	/// back only those (passenger models keep their unused garment variants switched off).
	/// </summary>
	private static Dictionary<LODGroup, List<Renderer>> hiddenRenderers = new Dictionary<LODGroup, List<Renderer>>();

	/// <summary>
	/// Distance between two points on the floor plane: x and z only, the height is ignored.
	/// </summary>
	public static float FloorDistance(Vector3 a, Vector3 b) {
		float dx = a.x - b.x;
		float dz = a.z - b.z;
		return Mathf.Sqrt(dx * dx + dz * dz);
	}

	/// <summary>
	/// Signed heading difference, in degrees in (-180, 180], from the facing of 'from' to the
	/// facing of 'to', measured on the floor plane. Positive means 'to' faces to the right of
	/// 'from', so Rotate(0, angle, 0) on 'from' turns it onto the heading of 'to'.
	/// </summary>
	public static float FloorAngle(Quaternion from, Quaternion to) {
		float angle = Heading(to) - Heading(from);
		while (angle > 180f)
			angle -= 360f;
		while (angle <= -180f)
			angle += 360f;
		return angle;
	}

	/// <summary>
	/// Hides the group's object: every renderer under it that belongs to this group (not to a
	/// group nested below, such as a passenger sitting on a seat) is switched off, remembering which
	/// were on; a group already hidden is left as it is. A missing group is ignored.
	/// </summary>
	public static void DisableLODGroup(LODGroup lodGroup) {
		if (lodGroup == null || hiddenRenderers.ContainsKey(lodGroup))
			return;
		List<Renderer> switchedOff = new List<Renderer>();
		foreach (Renderer renderer in lodGroup.GetComponentsInChildren<Renderer>()) {
			if (renderer.enabled && renderer.GetComponentInParent<LODGroup>() == lodGroup) {
				renderer.enabled = false;
				switchedOff.Add(renderer);
			}
		}
		hiddenRenderers[lodGroup] = switchedOff;
	}

	/// <summary>
	/// Shows again the renderers DisableLODGroup hid in this group; a group that was not hidden is
	/// left as it is.
	/// </summary>
	public static void EnableLODGroup(LODGroup lodGroup) {
		List<Renderer> switchedOff;
		if (lodGroup == null || !hiddenRenderers.TryGetValue(lodGroup, out switchedOff))
			return;
		foreach (Renderer renderer in switchedOff) {
			if (renderer != null)
				renderer.enabled = true;
		}
		hiddenRenderers.Remove(lodGroup);
	}

	/// <summary>
	/// A random float between min and max; a non-empty label logs the draw, so a random scenario
	/// can be followed (and replayed) from the log.
	/// </summary>
	public static float MyRandomFloat(float min, float max, string label) {
		float value = Random.Range(min, max);
		LogDraw(label, value);
		return value;
	}

	/// <summary>
	/// A random int from min to max, both included (callers pass Count - 1 as max to pick any
	/// index of a list); a non-empty label logs the draw.
	/// </summary>
	public static int MyRandomInt(int min, int max, string label) {
		int value = Random.Range(min, max + 1);
		LogDraw(label, value);
		return value;
	}

	/// <summary>
	/// Heading of a rotation's forward direction on the floor plane, in degrees clockwise from +z.
	/// </summary>
	private static float Heading(Quaternion rotation) {
		Vector3 forward = rotation * Vector3.forward;
		if (forward.x * forward.x + forward.z * forward.z < 1e-8f) {
			// Facing straight up or down: the heading is carried by the up direction instead.
			Vector3 up = rotation * Vector3.up;
			return Mathf.Atan2(-up.x * forward.y, -up.z * forward.y) * Mathf.Rad2Deg;
		}
		return Mathf.Atan2(forward.x, forward.z) * Mathf.Rad2Deg;
	}

	private static void LogDraw(string label, object value) {
		if (!string.IsNullOrEmpty(label))
			Debug.Log("Random draw - " + label + ": " + value);
	}
}
