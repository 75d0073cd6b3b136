using UnityEngine;

/// <summary>
/// The water that rises in front of the user who drowns. The game over places this object in
/// front of the user, sets upValue and calls Play: the water then rises by upValue. While it is
/// activated the cabin water surface stays still (WaterEffectManager). Reset takes it back down.
/// </summary>
public class DrownEffect : MonoBehaviour {

	/// <summary>
	/// The effect of the scene, set in Awake.
	/// </summary>
	public static DrownEffect instance;

	/// <summary>
	/// How far the water rises, in metres.
	/// </summary>
	public float upValue;

	/// <summary>
	/// True from Play until Reset.
	/// </summary>
	public bool activated;

	/// <summary>
	/// Seconds the water takes to rise by upValue.
	/// </summary>
	private const float riseSeconds = 2f;

	private Vector3 startPosition;
	private Utility.Fader riseFader = new Utility.Fader(riseSeconds);

	void Awake () {
		instance = this;
		activated = false;
	}

	/// <summary>
	/// Starts the rise from where the object is now.
	/// </summary>
	public void Play () {
		activated = true;
		startPosition = transform.position;
		riseFader = new Utility.Fader(riseSeconds);
		riseFader.StartFadeUp(1);
	}

	/// <summary>
	/// Ends the effect and puts the water back where Play found it.
	/// </summary>
	public void Reset () {
		if (!activated) {
			return;
		}
		activated = false;
		transform.position = startPosition;
	}

	void Update () {
		if (activated) {
			transform.position = startPosition + Vector3.up * upValue * riseFader.GetCosValue();
		}
	}
}
