/*
 * Plays one-shot sounds through this object's AudioSource, fetched in Awake: its own clip, an
 * entry of audioClips by index, or its own clip after a coroutine delay.
 */
using UnityEngine;
using System.Collections;

public class PlayEffect : MonoBehaviour {

	AudioSource audioSource;
	public AudioClip[] audioClips;

	void Awake() {
		audioSource = GetComponent<AudioSource>();
	}

	public void Play() {
		audioSource.PlayOneShot(audioSource.clip);
	}

	public void PlayVectorClips(int i){

		// An index outside audioClips plays nothing.
		if( i >= 0 && i < audioClips.Length)
			audioSource.PlayOneShot(audioClips[i]);

	}

	public void PlayDelayed(float delay) {
		StartCoroutine(PlayDelayedAnim(delay));
	}

	IEnumerator PlayDelayedAnim(float delay) {
		yield return new WaitForSeconds(delay);
		audioSource.PlayOneShot(audioSource.clip);
	}
}
