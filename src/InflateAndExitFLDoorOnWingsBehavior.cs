/*
 * Drives one person through inflating a life vest at a door on the wings: turn to the door, wait
 * until it is free, claim it, then play the inflate animation while a vest blend shape is
 * animated. Start caches components and prepares an optional sound. Update is a state machine read
 * from the animator's base layer, and it calls RotateAndExit until the person is aligned. The
 * door's free flag is shared with other persons and is set back to true on completion or, if this
 * person claimed it, by SafelyDestroy.
 */
using UnityEngine;


public class InflateAndExitFLDoorOnWingsBehavior : MelmevelBehavior
{
	/// <summary>
	/// Starts true so the first idle frame runs RotateAndExit; cleared only once the person faces
	/// within 5 degrees of the door.
	/// </summary>
	private bool isRotating;

	private Door door;
	/// <summary>
	/// Set while the inflate state plays; the first idle frame after the animator leaves that state
	/// does the final cleanup.
	/// </summary>
	private bool completeAfterMoving;

	private Animator myAnimator;
	private string animationName;
	private Person myPerson;
	private UserControls myUserControls;
	private SkinnedMeshRenderer lifeVestNeck;

	private AudioSource myAudioSource;
	/// <summary>
	/// True only when Start added the AudioSource, so cleanup destroys it instead of just restoring
	/// its volume.
	/// </summary>
	private bool removeAudioSource;
	/// <summary>
	/// Lets SafelyDestroy release the door only if this person took it, never a door held by
	/// someone else.
	/// </summary>
	private bool claimedDoor;

	void Start ()
	{
		completed = false;
		completeAfterMoving = false;
		isRotating = true;

		door = GameObject.Find (target).GetComponent<Door> ();

		myAnimator = GetComponent<Animator> ();
		myAnimator.enabled = true;

		myPerson = GetComponent<Person> ();

		animationName = "InflateAndExitOnRaft";

		myPerson.chosenExit = target;
		myPerson.currentAisles.Clear();

		if (myPerson is UserPassenger) {
			myUserControls = GetComponent<UserControls> ();
			if (myUserControls.enabled) {
				myUserControls.DisableInteraction (false);
			}
		}

		Transform lifeVest = transform.Find("Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/LifeVest");
		if (lifeVest) {
			lifeVestNeck = lifeVest.GetComponent<SkinnedMeshRenderer> ();
		}

		removeAudioSource = false;
		myAudioSource = GetComponent<AudioSource> ();
		// A temporary source is added only when none exists and the player is under 5 floor units
		// away; persons farther off stay silent.
		if (!myAudioSource && Utils.FloorDistance(GameObject.FindGameObjectWithTag ("Player").transform.position, transform.position) < 5f) {
			myAudioSource = gameObject.AddComponent<AudioSource> ();
			myAudioSource.maxDistance = 15f;
			removeAudioSource = true;
		}
		if (myAudioSource) {
			myAudioSource.clip = Resources.Load<AudioClip> ("Sounds/LifeVest/InflateLifeVest");
			myAudioSource.volume = 0.7f;
			myAudioSource.loop = false;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		AnimatorStateInfo currentState = myAnimator.GetCurrentAnimatorStateInfo (0);
		if (currentState.IsName (animationName)) {
			completeAfterMoving = true;
			if (lifeVestNeck) {
				// Between normalized times 0.33 and 0.66, blend shape 0 falls linearly from 100 to
				// 0; at 0.5 the weight is 100 - 100 * (0.17 / 0.33), about 48.5.
				if (currentState.normalizedTime > 0.33f && currentState.normalizedTime < 0.66f) {
					lifeVestNeck.SetBlendShapeWeight (0, 100f - 100f * ((myAnimator.GetCurrentAnimatorStateInfo (0).normalizedTime - 0.33f) / 0.33f));
				} else if (currentState.normalizedTime > 0.6f) {
					lifeVestNeck.SetBlendShapeWeight (0, 0f);
				}
			}
		} else if (!currentState.IsName ("TurnOnSpot") && !myAnimator.IsInTransition (0)) {
			// Reached only outside the inflate and TurnOnSpot states and outside transitions, so a
			// turn animation is never cut short by the steps below.
			if (completeAfterMoving) {
				if (myAudioSource) {
					if (removeAudioSource) {
						Destroy(myAudioSource);
					} else {
						myAudioSource.volume = 1f;
					}
				}
				if (lifeVestNeck) {
					lifeVestNeck.SetBlendShapeWeight (0, 0f);
				}
				myPerson.hasInflatedLiveVest = true;
				if (myPerson is UserPassenger && myUserControls.enabled) {
					myUserControls.EnableInteraction ();
				}
				// Releasing the door lets the next person waiting on it claim it.
				door.free = true;
				completed = true;
			} else if (isRotating) {
				RotateAndExit ();
			} else if (door.free) {
				// Claiming and triggering in the same frame keeps another person from starting on
				// this door.
				door.free = false;
				claimedDoor = true;
				myAnimator.SetTrigger (animationName);
				if (myAudioSource && !myAudioSource.isPlaying) {
					myAudioSource.Play ();
				}
			}
		}
	}

	void RotateAndExit() {
		// Rotate with the floor door.
		float floorAngle = Utils.FloorAngle (transform.rotation, door.transform.rotation);
		// Beyond 40 degrees, the animator's Direction parameter turns the person. Between 5 and 40
		// degrees, the transform is rotated by the whole angle at once, for example 20 degrees in
		// one frame. Within 5 degrees, the turn counts as done.
		if (floorAngle > 40f || floorAngle < -40f) {
			isRotating = true;
			myAnimator.SetFloat ("Direction", floorAngle);
		} else if (floorAngle > 5f || floorAngle < -5f) {
			isRotating = true;
			myAnimator.SetFloat ("Direction", 0f);
			transform.Rotate (new Vector3 (0f, floorAngle, 0f));
		} else {
			isRotating = false;
			myAnimator.SetFloat ("Direction", 0f);
		}
	}

	public override void SafelyDestroy()
	{
		// An interrupted behavior still marks the vest as inflated, releases a door this person
		// claimed and restores controls, so nothing stays claimed.
		if (!completed) {
			myPerson.hasInflatedLiveVest = true;
			if (myAudioSource) {
				if (removeAudioSource) {
					Destroy (myAudioSource);
				} else {
					myAudioSource.volume = 1f;
				}
			}
			if (lifeVestNeck) {
				lifeVestNeck.SetBlendShapeWeight (0, 0f);
			}
			if (myPerson is UserPassenger && myUserControls.enabled) {
				myUserControls.EnableInteraction ();
			}
			if (claimedDoor) {
				door.free = true;
			}
		}
			
		base.SafelyDestroy ();
	}
}
