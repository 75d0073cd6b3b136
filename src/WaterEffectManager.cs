/*
 * Raises and animates the scene's water once the evacuation is on water and Play has been called.
 * Update first finds the water, foam start and foam end objects by name. After that, each frame it
 * blends the child water intensities up with the fader. Unless the drown effect is active, it also
 * lifts the water and slides the foam start toward the foam end.
 */
using UnityEngine;

public class WaterEffectManager : MonoBehaviour {

	public	WaterSource[] effects;
	private		float[] startIntensities;
	public float upValue = 0.1f;
	public float timeToMax = 10f;
	private		Utility.Fader effectFader = new Utility.Fader(4f);

	public bool activated;

	private		Transform waterLink;
	private		Transform foamStart;
	private		Transform foamEnd;

	Vector3 waterStartPosition;
	Vector3 foamStartPosition;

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
		if (((SimulationManagerForEvacGame)SimulationManager.simulationManagerInstance).evacuationIsOnWater) {
			// The lookup repeats every frame until an object named Water exists, and the foam
			// transforms are looked up again on each attempt. The frame that finds the water only
			// records the start positions.
			if (waterLink == null) {
				GameObject linkObject = GameObject.Find ("Water");
				foamStart = GameObject.Find ("FakeFoam_Start").GetComponent<Transform> ();
				foamEnd = GameObject.Find ("FakeFoam_End").GetComponent<Transform> ();
				if (linkObject) {
					waterLink = linkObject.transform;
					waterStartPosition = waterLink.localPosition;
					foamStartPosition = foamStart.position;
				}
			} else {
				if (activated) {
					for (int i = 0; i < startIntensities.Length; i++) {
						effects [i].intensity = Mathf.Lerp(0, startIntensities[i], effectFader.GetValue());
					}

					if (!DrownEffect.instance.activated) {
						// With the default upValue of 0.1, a cosine value of 0.5 lifts the water
						// 0.05 units above its recorded start.
						waterLink.localPosition = waterStartPosition + Vector3.up * effectFader.GetCosValue () * upValue;
						foamStart.position = Vector3.Lerp (foamStartPosition, foamEnd.position, effectFader.GetCosValue ());
					}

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
		activated = false;
	}

	// Start the water effect when something enters the trigger collider
	void OnTriggerEnter()
	{
		Play();
	}

}
