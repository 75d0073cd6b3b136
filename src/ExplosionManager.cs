using UnityEngine;

/// <summary>
/// An explosion outside the cabin: its particles and its sound. Play starts both, Stop ends the
/// emission and lets the sound end, Reset puts everything back as before Play (used when the game
/// goes back in time).
/// </summary>
public class ExplosionManager : MonoBehaviour {

	/// <summary>
	/// The explosion of the scene, set in Awake.
	/// </summary>
	public static ExplosionManager instance;

	private ParticleSystem[] particles;
	private AudioSource audioSource;
	private bool loopSound;
	private bool playing;

	void Awake () {
		instance = this;
		particles = GetComponentsInChildren<ParticleSystem>(true);
		audioSource = GetComponent<AudioSource>();
		if (audioSource) {
			loopSound = audioSource.loop;
		}
		SetEmission(false);
	}

	/// <summary>
	/// Starts the explosion; does nothing while it is already playing.
	/// </summary>
	public void Play () {
		if (playing) {
			return;
		}
		playing = true;
		SetEmission(true);
		if (audioSource) {
			audioSource.loop = loopSound;
			audioSource.Play();
		}
	}

	/// <summary>
	/// Stops emitting; a looping sound plays to its end and stops.
	/// </summary>
	public void Stop () {
		playing = false;
		SetEmission(false);
		if (audioSource) {
			audioSource.loop = false;
		}
	}

	/// <summary>
	/// Stops the emission and the sound at once, so that Play starts afresh.
	/// </summary>
	public void Reset () {
		Stop();
		if (audioSource) {
			audioSource.Stop();
		}
	}

	private void SetEmission (bool on) {
		for (int i = 0; i < particles.Length; i++) {
			particles[i].enableEmission = on;
		}
	}
}
