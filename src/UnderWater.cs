using UnityEngine;

/// <summary>
/// The under-water look of the camera it is added to: while it is on, the fog closes in to a few
/// metres; the earlier fog comes back when it is switched off or removed.
/// </summary>
public class UnderWater : MonoBehaviour {

	/// <summary>
	/// How far the user sees under water, in metres.
	/// </summary>
	private const float underWaterFogEndDistance = 5f;

	private float fogEndDistance;

	void OnEnable () {
		fogEndDistance = RenderSettings.fogEndDistance;
		RenderSettings.fogEndDistance = underWaterFogEndDistance;
	}

	void OnDisable () {
		RenderSettings.fogEndDistance = fogEndDistance;
	}
}
