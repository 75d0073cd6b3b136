/*
 * Makes a person jump down from a jump place in four phases held in currentPhase: turn to the
 * place's forward direction, wait for the place, jump, then rise. The place's free flag is shared
 * among persons. It is claimed before the jump and released at 40 percent of the JumpDown
 * animation, when the collider stops being a trigger and gravity returns. A user passenger claims
 * the place from Start, has gravity switched off and is moved onto the place while turning.
 * SafelyDestroy restores collider, gravity and the place if the behavior is interrupted before the
 * jump.
 */
using UnityEngine;

public class JumpDownBehavior : MelmevelBehavior
{
	public enum JumpDownPhase
	{
		Rotate,
		Wait,
		Jump,
		Rise
	}

	public JumpDownPhase currentPhase;

	private JumpPlace jumpPlace;
	private GameObject jumpPlaceGameObject;

	private Animator myAnimator;
	private Person myPerson;
	private UserControls myUserControls;

	private Vector3 slidingStartPosition;
	private bool hasJumped;
	private float rotationTime;

	private AudioClip landClip;
	private AudioSource userPassengerAudioSource;

	/// <summary>
	/// Set from the UserPassenger component; a user passenger skips the wait because it already
	/// holds the place.
	/// </summary>
	private bool isUserPassenger;

	// Use this for initialization
	void Start ()
	{
		completed = false;
		currentPhase = JumpDownPhase.Rotate;

		// Overwing targets drop their last character and append JumpPlace, as the slide lookup
		// does.
		if (target.Contains ("Overwing")) {
			jumpPlace = GameObject.Find(target.Substring(0, target.Length - 1) + "JumpPlace").GetComponent<JumpPlace> ();
		} else {
			jumpPlace = GameObject.Find(target).GetComponent<JumpPlace> ();
		}
		jumpPlaceGameObject = jumpPlace.jumpPlaceGameObject;

		myAnimator = GetComponent<Animator> ();
		myAnimator.enabled = true;

		myPerson = GetComponent<Person> ();
		myPerson.chosenExit = target;
		myPerson.currentAisles.Clear ();

		if (myPerson is UserPassenger) {
			myUserControls = GetComponent<UserControls> ();
			if (myUserControls.enabled) {
				myUserControls.DisableInteraction (false);
			}
			userPassengerAudioSource = myPerson.GetComponent<AudioSource> ();
			landClip = Resources.Load<AudioClip> ("Sounds/EvacGameSounds/Shared/Land");
		}

		hasJumped = false;
		rotationTime = 0f;

		myAnimator.SetFloat ("Direction", 0f);

		isUserPassenger = GetComponent<UserPassenger> () != null;
		// With gravity off, the user does not fall while being moved onto the place; gravity comes
		// back at the jump.
		if (isUserPassenger) {
			jumpPlace.free = false;
			GetComponent<Rigidbody> ().useGravity = false;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		switch (currentPhase) {
		case JumpDownPhase.Rotate:
			rotationTime += Time.deltaTime;

			// Here the factor is rotationTime / 0.5, so both the turn and the user's move reach
			// their goal after half a second.
			if (rotationTime > 0.5f) {
				currentPhase =JumpDownPhase.Wait;
			} else {
				Quaternion newRotation = Quaternion.Euler (0f, Quaternion.LookRotation (jumpPlaceGameObject.transform.forward).eulerAngles.y, 0f);
				transform.rotation = Quaternion.Slerp (transform.rotation, newRotation, rotationTime / 0.5f);
				if (isUserPassenger) {
					Vector3 newPos = new Vector3 (jumpPlace.transform.position.x, 
						transform.position.y, jumpPlace.transform.position.z);
					transform.position = Vector3.Lerp (transform.position, newPos, rotationTime / 0.5f);
				}
			}

			// Set again on every frame of this phase, so the flag stays false while the user
			// turns.
			if (isUserPassenger) {
				jumpPlace.free = false;
			}

			break;

		case JumpDownPhase.Wait:
			// Other persons need the place to be free; a user passenger goes at once.
			if (jumpPlace.free || isUserPassenger) {
				jumpPlace.free = false;
				currentPhase = JumpDownPhase.Jump;
				myAnimator.SetInteger ("IdleVariant", 0);
				myAnimator.SetTrigger ("JumpDown");
			}
			break;

		case JumpDownPhase.Jump:
			AnimatorStateInfo currentState = myAnimator.GetCurrentAnimatorStateInfo (0);
			if (currentState.IsName ("JumpDown")) {

				if (isUserPassenger && !hasJumped) {
					jumpPlace.free = false;
				}

				if (!hasJumped) {
					AnimatorStateInfo animatorInfo = myAnimator.GetCurrentAnimatorStateInfo (0);
					// At 40 percent of JumpDown, the person becomes solid and falls under gravity,
					// and the place is freed for the next person; hasJumped makes this happen
					// once.
					if (animatorInfo.normalizedTime > 0.4f) {
						// Disable invisible collider
						GetComponent<CapsuleCollider> ().isTrigger = false;
						GetComponent<Rigidbody> ().useGravity = true;
						hasJumped = true;
						jumpPlace.free = true;
					}
				}

				AnimatorStateInfo animatorInfo2 = myAnimator.GetCurrentAnimatorStateInfo (0);
				// From 60 percent on, a user hears the landing sound once and the phase moves to
				// Rise.
				if (animatorInfo2.normalizedTime > 0.6f) {
					if (myPerson is UserPassenger && myUserControls.enabled && userPassengerAudioSource.clip != landClip) {
						userPassengerAudioSource.clip = landClip;
						userPassengerAudioSource.loop = false;
						userPassengerAudioSource.Play();
					}

					currentPhase = JumpDownPhase.Rise;
				}
			}
			break;

		case JumpDownPhase.Rise:
			if (myPerson is UserPassenger && myUserControls.enabled) {
				myUserControls.EnableInteraction ();
			}

			// Completes once the current animator state, whichever it is, is past 80 percent.
			if (myAnimator.GetCurrentAnimatorStateInfo (0).normalizedTime > 0.8f) {
				completed = true;
			}
			break;
		}
	}

	public override void SafelyDestroy()
	{
		if (!completed) {
			// If the user has cancelled the behavior before jumping, simply deactivate trigger
			if ((!jumpPlace.free && currentPhase == JumpDownPhase.Jump && !hasJumped)
				|| (isUserPassenger && (currentPhase == JumpDownPhase.Rotate || currentPhase == JumpDownPhase.Wait))) {
				// Covers a non-user who claimed the place but had not jumped, and a user, who
				// holds the place from Start, cancelled while turning or waiting.
				GetComponent<CapsuleCollider> ().isTrigger = false;
				GetComponent<Rigidbody> ().useGravity = true;
				jumpPlace.free = true;
			}

			if (myPerson is UserPassenger && myUserControls.enabled) {
				myUserControls.EnableInteraction ();
			}
		}

		base.SafelyDestroy ();
	}
}
