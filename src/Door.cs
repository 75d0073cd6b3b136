using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Schemas;

/** This represents an airplane door.
 */
public class Door : MonoBehaviour
{
	/** The model of the door. */
	public GameObject doorModel;

	/** The exact point on the door to hold and oper the door. */
	public Transform handTarget;

	/** A queue containing new status events to elaborate. */
	public Queue<DoorStatusEventType> statusEventQueue;

    /** If true this door can be opened using the hand target. */
    public bool openable;

	/** If true the door is opening. */
	public bool opening;

	/** If true the door has been opened. */
	public bool open;

    /** If true no one is using the door. */
	public bool free;

    /** If true ths door is a floor-level exit. */
    public bool isFloorLevel;

    /** If true this door is on wings. */
    public bool isOnWings;

    /** If true this door is a Placeholder, used when the real Door has been destroyed. */
    public bool isPlaceholderOnly;

	/** The animator associated to the door's model. */
	public Animator doorAnimator;

	/** The audio source component associated to this gameobject. */
	private AudioSource doorAudioSource;

	/** If this is a floor-level-door, the script for managing its water effects. */
	private FloorLevelDoorWaterEffectManager myWaterEffectManager;

	/** True if this door is near a fire. */
	public bool isNearFire;

	/** True if this door is near debris. */
	public bool isNearDebris;

	public bool isUnderWater;

    private void Start()
    {
		openable = false;
	    opening = false;
	    open = false;
	    free = true;
		// The animator stays off until an open or close starts, so the door model holds its pose
		// instead of running its state machine.
		doorAnimator = doorModel.GetComponent<Animator>();
	    doorAnimator.enabled = false;
		doorAudioSource = GetComponent<AudioSource>();

		if (isFloorLevel)
		{
			// get the component managing the floor-level exit water effect, if any
			Transform wfx = GetComponent<Transform>().Find("FloorLevelExitWaterEffects");
			// Find returns null when there is no child with that name, and the water effect
			// manager then stays null; every later use checks for that.
			if (wfx)
			{
				myWaterEffectManager = wfx.GetComponent<FloorLevelDoorWaterEffectManager>();
			}
		}

		isUnderWater = false;
	    isNearFire = false;
	    isNearDebris = false;
    }


	/** NOTE: I'm handling floor-level doors differently */
	public void StartOpeningFloorLevel()
	{
		StartCoroutine(OpenFloorLevel());
	}

	public void StartClosingFloorLevel()
	{
		StartCoroutine(ClosedFloorLevel());
	}

	public void StartForcingOpenFloorLevel()
	{
		StartCoroutine(ForceOpenFloorLevel());
	}

	/** A coroutine opening a floor-level door. */
	private IEnumerator OpenFloorLevel()
	{
		if (doorAnimator)
		{
			doorAnimator.enabled = true;
			doorAnimator.SetBool("Opened", true);
			// The opening and open flags change only when an animator exists, so a door without
			// one never reports itself as opening or open.
			opening = true;
		}

		// if this is a floor-level-door needs to play the opening sound
		if (doorAudioSource)
		{
			doorAudioSource.loop = false;
			doorAudioSource.clip = Resources.Load<AudioClip>("Sounds/Plane/FloorLevelDoorOpening");
			doorAudioSource.Play();
		}

		// The flags switch from opening to open only after a fixed 3 seconds, whether or not the
		// animation has actually finished by then.
		yield return new WaitForSeconds(3f);
		if (doorAnimator)
		{
			doorAnimator.enabled = false;
			opening = false;
			open = true;
		}
	}

	private IEnumerator ClosedFloorLevel()
	{
		if (doorAnimator)
		{
			doorAnimator.enabled = true;
			doorAnimator.SetBool("Opened", false);
			// open is cleared as soon as closing starts, not when the 3 seconds are over.
			open = false;
		}

		yield return new WaitForSeconds(3f);
		if (doorAnimator)
		{
			doorAnimator.enabled = false;
		}
	}

	/** We need this to counter-fire large water puffs that would make doors open - thank you Unity! */
	private IEnumerator ForceOpenFloorLevel()
	{
		if (doorAnimator)
		{
			doorAnimator.enabled = true;
			doorAnimator.SetBool("Opened", true);
			// A zero-length CrossFade jumps straight into the "Opened" state, so the door skips
			// the opening motion and no sound is played.
			doorAnimator.CrossFade("Opened", 0f);
			opening = true;
		}

		// The wait is shorter than in OpenFloorLevel because the door is already in its final
		// pose.
		yield return new WaitForSeconds(0.5f);
		if (doorAnimator)
		{
			doorAnimator.enabled = false;
			opening = false;
			open = true;
		}
	}

	private void OnTriggerEnter(Collider collider)
	{
		if (collider.name == "WaterActivator")
		{
			// the door cannot be opened anymore once it is under water
			openable = false;
			isUnderWater = true;
			if (myWaterEffectManager)
			{
				myWaterEffectManager.Play();
			}
		}
	}
}
