using UnityEngine;

/// <summary>
/// Sound script for all aircraft noises.
/// </summary>
public class AircraftSoundEffects : MonoBehaviour {
	/// <summary>
	/// The audio component.
	/// </summary>
	private AudioSource audio;
	private float volumeReducer=0.8f;
	
	// Use this for initialization
	void Start () {
		// Needs an AudioSource with a clip on the same object, or the lines below fail.
		this.audio = GetComponent<AudioSource> ();
		//Random offset on audio
		this.audio.time = Random.Range(0.0f,this.audio.clip.length);
		// Pitch ends up between 0.85 and 1.15.
		this.audio.pitch = Random.Range(-0.15f,0.15f)+1;

		this.audio.volume = this.volumeReducer;
		
	}
	
	// Update is called once per frame
	void Update () {

	}
}
