using UnityEngine;

/// <summary>
/// Shakes the transform it is on (the user's camera rig) by the intensity last set: 0 stops it, 1
/// is a strong shake. Each frame the previous shake is taken off before the new one is applied, so
/// other turns of the transform are kept.
/// </summary>
public class ShakeCamera : MonoBehaviour {

	/// <summary>
	/// The shaker of the scene, set in Awake.
	/// </summary>
	public static ShakeCamera instance;

	/// <summary>
	/// Degrees of pitch and yaw at intensity 1; the roll is a third of it.
	/// </summary>
	private const float maxAngle = 10f;

	private float intensity;
	private Quaternion shakeRotation = Quaternion.identity;

	/// <summary>
	/// How strongly the transform shakes from now on; negative values count as 0.
	/// </summary>
	public float Intensity {
		set {
			intensity = Mathf.Max(0f, value);
		}
	}

	void Awake () {
		instance = this;
	}

	void LateUpdate () {
		transform.localRotation = Quaternion.Inverse(shakeRotation) * transform.localRotation;
		if (intensity > 0f) {
			// Stronger shakes also wobble faster. Perlin noise minus 0.5 lies about between -0.5
			// and 0.5, so at intensity 1 the pitch and yaw swing about ±5°.
			float t = Time.time * (5f + 10f * intensity);
			shakeRotation = Quaternion.Euler(
				intensity * maxAngle * (Mathf.PerlinNoise(t, 0f) - 0.5f),
				intensity * maxAngle * (Mathf.PerlinNoise(0f, t) - 0.5f),
				intensity * maxAngle / 3f * (Mathf.PerlinNoise(t, t) - 0.5f));
		} else {
			shakeRotation = Quaternion.identity;
		}
		transform.localRotation = shakeRotation * transform.localRotation;
	}
}
