using Schemas;
using UnityEngine;

/** This represents an audio source to play when one ore more different objects trigger the sound. */
public class PassengerTriggeredAudioSource : MelmevelAudioSource
{
	/** The counter of the number of people fiddling. */
	public int insidePersonsCount;

	/** True if the audio is stopped since no one is fiddling. */
	private bool stopped;

	/** The time elapsed since the last count update. */
	private float countTime;

	/** The maximum time between count updates. */
	private const float countInterval = 1.0f;

	/** The base volume for our sound i.e. with one person. */
	private float baseVolume;

	protected override void Start()
	{
		base.Start();

		// The audio starts in the stopped state, so the first play needs both a clip and at least
		// two people inside.
		insidePersonsCount = 0;
		stopped = true;
		baseVolume = audioSource.volume;
	}
	
	private void Update()
	{
		// The box is counted at most about once per countInterval, not every frame, so
		// insidePersonsCount can be up to about 1 second out of date.
		if (countTime > countInterval)
		{
			CountPersons();
			countTime = 0f;
		}
		else
		{
			countTime += Time.deltaTime;
		}

		// we need to start the new audio only if there is someone
		if (newAudioEvent || stopped)
		{
			// A single person never triggers the sound; crowd noise needs at least two.
			if (insidePersonsCount > 1 && audioSource.clip != null)
			{
				if (newAudioEvent)
				{
					baseVolume = audioSource.volume;
				}
				audioSource.pitch = Random.Range(0.9f, 1.1f);
				// A random pitch and start offset keep several copies of the same clip from
				// sounding in unison.
				audioSource.time = Random.Range(0, audioSource.clip.length);
				audioSource.Play();
				// start subtitle if required
				if (subtitle != null && SubtitleManager.subtitleManagerInstance)
				{
					SubtitleManager.subtitleManagerInstance.StartNewSubtitle(subtitle);
				}
				stopped = false;
				newAudioEvent = false;
			}
		}

		// When the count falls below 2, the audio stops and stopped makes it restart from a new
		// random point as soon as two or more people are counted again.
		if (insidePersonsCount < 2 && !stopped)
		{
			audioSource.Stop();
			stopped = true;
		}

		if (insidePersonsCount > 1)
		{
			// The volume grows linearly with the count. For example, 4 people give baseVolume*3/15
			// = 0.2*baseVolume, 16 reach baseVolume, and more than 16 ask for more than
			// baseVolume.
			audioSource.volume = baseVolume * ((insidePersonsCount - 1) / 15f);
		}
	}

	private void CountPersons()
	{
		insidePersonsCount = 0;

		// The half extents come from the scale and the box is not rotated, so the object's scale
		// defines the counted volume in world axes. Every Person collider inside adds one to the
		// count.
		Collider[] hitColliders = Physics.OverlapBox(transform.position, transform.localScale / 2f);

		foreach (Collider hitCollider in hitColliders)
		{
			if (hitCollider.GetComponent<Person>())
			{
				++insidePersonsCount;
			}
		}
	}
}
