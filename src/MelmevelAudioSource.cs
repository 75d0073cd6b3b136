using System.Collections;
using System.Collections.Generic;
using Schemas;
using UnityEngine;

/** This represents an audio source. */
[RequireComponent(typeof(AudioSource))]
public class MelmevelAudioSource : MonoBehaviour {
	/** The audio event queue for this audio source. */
	public Queue<AudioEventType> audioEventQueue;

	/** The audio source encapsulated in this gameobject. */
	public AudioSource audioSource;

	/** True if this is the audio of the current state. */
	public bool newAudioEvent;

	/** The subtitle associated to this audio, if any. */
	public string subtitle;

	/// <summary>
	/// This is virtual so that subclasses can also cache the AudioSource and reset the flag by
	/// calling base.Start.
	/// </summary>
	protected virtual void Start () {
		audioSource = GetComponent<AudioSource>();
		newAudioEvent = false;
	}
	
	private void Update ()
	{
		// newAudioEvent is a one-shot request: the clip starts on the next frame and the flag is
		// cleared, so the clip is not restarted every frame.
		if (newAudioEvent)
		{
			audioSource.Play();
			// start subtitle if required
			if (subtitle != null && SubtitleManager.subtitleManagerInstance)
			{
				SubtitleManager.subtitleManagerInstance.StartNewSubtitle(subtitle);
			}
			newAudioEvent = false;
		}
	}
}
