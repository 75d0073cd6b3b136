using UnityEngine;

// Script to set a one shot sound when starting.
public class AircraftFlyingSoudEffect : MonoBehaviour {

	/// <summary>
	/// Audio component.
	/// </summary>
	public AudioSource audio;
	
	/// <summary>
	/// The sound started when the simulation starts.
	/// </summary>
	public AudioClip clip;

	/// <summary>
	/// Plays the audio.
	/// </summary>
	public void PlayAudio()
	{
		// PlayOneShot layers the clip over whatever the source is already playing instead of
		// replacing it.
		this.audio.PlayOneShot (this.clip);
	}
}
