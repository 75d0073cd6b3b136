using UnityEngine;

/// <summary>
/// The flooding of the cabin. This object is the trigger volume named "WaterActivator": once
/// flooding starts it rises by one cabin height over the given time, every door it reaches is put
/// under water (Door.OnTriggerEnter), and reachedMaxLevel turns on when it gets to the top, which
/// drowns the user who is still inside.
/// </summary>
public class WaterActivator : MonoBehaviour {

	/// <summary>
	/// The activator of the scene, set in Awake.
	/// </summary>
	public static WaterActivator waterActivatorInstance;

	/// <summary>
	/// True once the water has reached its top level.
	/// </summary>
	public bool reachedMaxLevel;

	private bool flooding;
	private Vector3 startPosition;
	private float riseHeight;
	private Utility.Fader levelFader = new Utility.Fader(1f);

	void Awake () {
		waterActivatorInstance = this;
		reachedMaxLevel = false;
		flooding = false;
	}

	/// <summary>
	/// Starts the rise from the current position; it reaches the top after secondsToMaxLevel
	/// seconds of game time. Later calls are ignored.
	/// </summary>
	public void StartFlooding(float secondsToMaxLevel) {
		if (flooding) {
			return;
		}
		flooding = true;
		startPosition = transform.position;
		riseHeight = 2f;
		if (SimulationManager.simulationManagerInstance && SimulationManager.simulationManagerInstance.airplane != null && SimulationManager.simulationManagerInstance.airplane.aircraftDefinitionType != null) {
			riseHeight = (float)SimulationManager.simulationManagerInstance.airplane.aircraftDefinitionType.CabinHeight;
		}
		levelFader = new Utility.Fader(secondsToMaxLevel);
		levelFader.StartFadeUp(1);
	}

	void Update () {
		if (!flooding || reachedMaxLevel) {
			return;
		}
		transform.position = startPosition + Vector3.up * riseHeight * levelFader.GetValue();
		if (levelFader.GetValue() >= 1f) {
			reachedMaxLevel = true;
		}
	}
}
