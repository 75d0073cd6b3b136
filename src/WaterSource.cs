using UnityEngine;
using System.Collections.Generic;
using Schemas;

/// <summary>
/// A water inflow in the cabin. The simulation manager clones one per water track, fills its event
/// queue and blends intensity, length and pose between the events; the water effect managers fade
/// the intensity of the sources under them. The source's particles emit only while the intensity is
/// above zero.
/// </summary>
public class WaterSource : MonoBehaviour {

	/// <summary>
	/// The kind of water, the one of the track this source was cloned for.
	/// </summary>
	public WaterKindType kind;

	/// <summary>
	/// How strong the inflow is; 0 means no water.
	/// </summary>
	public float intensity;

	/// <summary>
	/// How far the inflow reaches.
	/// </summary>
	public float length;

	/// <summary>
	/// The water events still to come, in time order.
	/// </summary>
	public Queue<WaterEventType> waterEventQueue;

	/// <summary>
	/// The latest event that has started; null before the first one.
	/// </summary>
	public WaterEventType currentWaterEvent;

	private ParticleSystem[] particles;

	void Awake () {
		particles = GetComponentsInChildren<ParticleSystem>(true);
	}

	/// <summary>
	/// Keeps the intensity from going negative and switches the emission with it, so changes made
	/// from outside show on the next frame.
	/// </summary>
	void Update () {
		intensity = Mathf.Max(0f, intensity);
		for (int i = 0; i < particles.Length; i++) {
			particles[i].enableEmission = intensity > 0f;
		}
	}
}
