using UnityEngine;

/// <summary>
/// Marks a passenger that speaks to the user through the AudioSource on the same object: the
/// passenger counts as talking while that source plays.
/// </summary>
public class TalkingHumanPassenger : MonoBehaviour {

	private AudioSource voice;
	private bool talking;

	void Start () {
		voice = GetComponent<AudioSource>();
	}

	void Update () {
		talking = voice && voice.isPlaying;
	}
}
