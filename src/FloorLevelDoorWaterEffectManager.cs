/*
 * Ramps the water effects under this object from zero up to their authored intensities while the
 * evacuation is on water. Start saves and zeroes each intensity, Play starts a fresh fader over
 * timeToMax seconds, and Update uses the fader's value as the blend factor.
 */
using UnityEngine;

public class FloorLevelDoorWaterEffectManager : MonoBehaviour {
	
	public	WaterSource[] effects;
	private		float[] startIntensities;
	public float timeToMax = 12f;
	private		Utility.Fader effectFader = new Utility.Fader(4f);

	public bool activated;

	void Start () {
		effects = GetComponentsInChildren<WaterSource>();
		startIntensities = new float[effects.Length];
		for(int i = 0; i < startIntensities.Length; i++)
		{
			startIntensities[i] = effects[i].intensity;
			effects[i].intensity = 0;
		}
	}

	void Update () {
		if (SimulationManager.simulationManagerInstance.evacuationIsOnWater) {
			if ( activated) {
				for (int i = 0; i < startIntensities.Length; i++) {
					effects [i].intensity = Mathf.Lerp (0, startIntensities [i], effectFader.GetValue ());
				}
			}
		}
	}

	public void Play () {
		if (activated) {
			return;
		}
		activated = true;
		effectFader = new Utility.Fader (timeToMax);
		effectFader.StartFadeUp (1);
	}

	public void Stop () {
		if (!activated) {
			return;
		}
		// Update stops writing after this, so the intensities stay where the fader had brought
		// them.
		activated = false;
	}
}
