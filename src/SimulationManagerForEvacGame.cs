/*
 * Runs the evacuation game on top of the base simulation manager. Start copies the fearful setting
 * to the logger and arms the simulation. Update launches the simulation on its first frame. Once
 * the user passenger completes the scenario, Update saves the log, fades out and loads the
 * debriefing scene. BackInTime rebuilds the audio, water, smoke and fire sources from the
 * emergency scenario's dynamic data and rewinds the event counters.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Schemas;

public class SimulationManagerForEvacGame : SimulationManager {

	public enum KeyTime {SeatBeltAnnouncement, BraceAnnouncement, SevenSecondsBefore}

	/// indicates whether the current experiment is supposed to be fearful.
	public bool isNonFearful;
	public EvacGameErrorManager gameOverManager;

	public Camera userLeftCamera;
	public Camera userRightCamera;

    public EvacGameUserControlsNew evacGameUserControls;

	protected string currentLanguage;

	private float preDebriefingTime;



	protected override void Start(){
		base.Start ();
        evacGameUserControls = userPassenger.GetComponent<EvacGameUserControlsNew>();

        if (isNonFearful) {
			EvacGameLogger.loggerInstance.isFearful = false;
		} else {
			EvacGameLogger.loggerInstance.isFearful = true;
		}

		// Cleared here so that the first Update call runs StartSimulation.
		simulationStarted = false;


		currentLanguage = "English";

		preDebriefingTime = 0f;
	}

	protected override void Update(){
		base.Update();

		if (!simulationStarted) {
			StartSimulation ();
		}

		// Load post-scenario screen when required
		if (simulationClockSpeed > 0f && userPassenger.scenarioCompleted) {
			// Zeroing the clock speed makes this condition false on later frames, so the fade-out
			// coroutine starts only once.
			simulationClockSpeed = 0f;
			StartCoroutine (FadeOutAndLoadDebriefing());
		}
	}



	IEnumerator FadeOutAndLoadDebriefing(){

		// The log is saved first, before any delay and ahead of the scene change.
		EvacGameLogger.loggerInstance.SaveLog (true);

		FadeInOut.instance.FadeOut (1f);
		// Waits 0.1 seconds longer than the value passed to FadeOut before changing scene.
		yield return new WaitForSeconds (1.1f);

		PassengerPersonalizationManager.globalEnableHurt = false;

		SceneManager.LoadScene ("EG_Debriefing_Mobile");
	}





	/// <summary>
	/// Rebuilds every effect source from the scenario's dynamic data, so that each event queue
	/// starts again from its first event.
	/// </summary>
	public virtual void BackInTime(EvacGameErrorManager.FatalErrorCause gameOverCause){


		// Audio sources are fetched again rather than destroyed. A track whose placeholder is
		// missing leaves a null slot.
		audioSources = new MelmevelAudioSource[emergencyScenario.DynamicData.AudioTracks.Length];
		for(int i = 0; i < audioSources.Length; i++)
		{
			GameObject placeholder = GameObject.Find (this.emergencyScenario.DynamicData.AudioTracks [i].Source.PlaceholderName);
			if (placeholder)
			{
				audioSources[i] = placeholder.GetComponent<MelmevelAudioSource>();
				audioSources[i].audioEventQueue = new Queue<AudioEventType>(this.emergencyScenario.DynamicData.AudioTracks[i].AudioEvent);
			}
		}

		// Previous water instances are destroyed before the array is replaced, so repeated calls
		// do not pile up clones.
		for (int i = 0; i < waterSources.Length; i++) {
			GameObject.Destroy (waterSources [i].gameObject);
		}

		if (emergencyScenario.DynamicData.AircraftTracks.WaterTrack != null) {
			waterSources = new WaterSource[emergencyScenario.DynamicData.AircraftTracks.WaterTrack.Length];
			for (int i = 0; i < waterSources.Length; i++) {
				// The template is found by a name built from the kind: "Water_" followed by the
				// name of the enum value.
				GameObject placeholder = GameObject.Find ("Water_" + emergencyScenario.DynamicData.AircraftTracks.WaterTrack [i].WaterKind.ToString ());
				GameObject newEffect = Instantiate (placeholder) as GameObject;
				// The water clone is attached to the template's grandparent. The smoke and fire
				// clones instead share the template's parent.
				newEffect.transform.parent = placeholder.transform.parent.parent;
				if (newEffect) {
					waterSources [i] = newEffect.GetComponent<WaterSource> ();
					waterSources [i].kind = emergencyScenario.DynamicData.AircraftTracks.WaterTrack [i].WaterKind;
					waterSources [i].intensity = 0f;
					waterSources [i].waterEventQueue = new Queue<WaterEventType> (emergencyScenario.DynamicData.AircraftTracks.WaterTrack [i].WaterEvent);
					waterSources [i].currentWaterEvent = null;
				}
			}
		} else {
			// An empty array keeps the destroy loop valid on the next call when the scenario has
			// no water track.
			waterSources = new WaterSource[0];
		}


		ThreatsManager.Reset ();

		for (int i = 0; i < smokeSources.Length; i++) {
			GameObject.Destroy (smokeSources [i].gameObject);
		}
		if (emergencyScenario.DynamicData.AircraftTracks.SmokeTrack != null) {
			smokeSources = new SmokeSource[emergencyScenario.DynamicData.AircraftTracks.SmokeTrack.Length];
			for (int i = 0; i < smokeSources.Length; i++) {
				GameObject placeholder = GameObject.Find ("Smoke_" + emergencyScenario.DynamicData.AircraftTracks.SmokeTrack [i].SmokeKind.ToString ());
				GameObject newEffect = Instantiate (placeholder) as GameObject;
				newEffect.transform.parent = placeholder.transform.parent;
				if (newEffect) {
					smokeSources [i] = newEffect.GetComponent<SmokeSource> ();
					smokeSources [i].density = 0f;
					smokeSources [i].smokeEventQueue = new Queue<SmokeEventType> (emergencyScenario.DynamicData.AircraftTracks.SmokeTrack [i].SmokeEvent);
					smokeSources [i].currentSmokeEvent = null;
				}
			}
		} else {
			smokeSources = new SmokeSource[0];
		}

		for (int i = 0; i < fireSources.Length; i++) {
			GameObject.Destroy (fireSources [i].gameObject);
		}
		if (emergencyScenario.DynamicData.AircraftTracks.FireTrack != null) {
			fireSources = new FireSource[emergencyScenario.DynamicData.AircraftTracks.FireTrack.Length];
			for (int i = 0; i < fireSources.Length; i++) {
				// Fire has no kinds, so every fire source is cloned from the same template object.
				GameObject placeholder = GameObject.Find ("FireSourceTemplate");
				GameObject newEffect = Instantiate(placeholder) as GameObject;
				newEffect.transform.parent = placeholder.transform.parent;
				if (newEffect) {
					fireSources[i] = newEffect.GetComponent<FireSource>();
					fireSources[i].fireEventQueue = new Queue<FireEventType>(emergencyScenario.DynamicData.AircraftTracks.FireTrack[i].FireEvent);
					fireSources[i].currentFireEvent = null;
				}
			}
		} else {
			fireSources = new FireSource[0];
		}

		// The event indices are rewound to zero along with the rebuilt sources.
		currentAltitudeEvent = 0;
		currentSpeedEvent = 0;
		currentFlightPhaseEvent = 0;

	}

}
