/*
 * Moves a person down an evacuation slide in five phases held in currentPhase: turn to face down
 * the slide, wait until the slide is free and claim it, jump, follow a computed path to the
 * slide's foot, then rise and finish. The slide's free flag is shared among persons: it is claimed
 * in WaitSlide and released halfway through the jump so the next person can begin. A user
 * passenger also hears a looping jump sound and a landing sound. SafelyDestroy undoes a claim and
 * restores controls on interruption.
 */
using UnityEngine;

public class JumpAndSlideBehavior : MelmevelBehavior
{
	public enum JumpAndSlidePhase
	{
		Rotate,
		WaitSlide,
		Jump,
		Slide,
		Rise
	}

	/// <summary>
	/// SafelyDestroy reads this to tell whether the slide is still claimed.
	/// </summary>
	public JumpAndSlidePhase currentPhase;

	private Slide slide;
	private GameObject slideGameObject;

	private Animator myAnimator;
	private Person myPerson;
	private UserControls myUserControls;

	/// <summary>
	/// Holds -1 until the slide starts; after that it is a 0-to-1 progress along the slide, not
	/// seconds.
	/// </summary>
	private float slidingTime;
	private Vector3 slidingStartPosition;
	private Transform terrainTransform;
	private bool hasJumped;
	private float rotationTime;

	private AudioClip jumpSlideClip;
	private AudioClip landClip;
	private AudioSource userPassengerAudioSource;
	/// <summary>
	/// Divisor for the vertical dip of the slide path; a larger value flattens the dip.
	/// </summary>
	private float slideYPosCorrection;

	// Use this for initialization
	void Start ()
	{
		completed = false;
		currentPhase = JumpAndSlidePhase.Rotate;

		// For overwing targets, the last character is dropped and Slide is appended, so a target
		// Overwing2 resolves to OverwingSlide.
		if (target.Contains ("Overwing")) {
			slide = GameObject.Find(target.Substring(0, target.Length - 1) + "Slide").GetComponent<Slide> ();
		} else {
			slide = GameObject.Find(target).GetComponent<Slide> ();
		}
		slideGameObject = slide.slideGameObject;

		myAnimator = GetComponent<Animator> ();
		myAnimator.enabled = true;

		myPerson = GetComponent<Person> ();
		myPerson.chosenExit = target;
		myPerson.currentAisles.Clear ();

		slideYPosCorrection = 25f;

		if (myPerson is UserPassenger) {
			myUserControls = GetComponent<UserControls> ();
			if (myUserControls.enabled) {
				myUserControls.DisableInteraction (false);
			}
			userPassengerAudioSource = myPerson.GetComponent<AudioSource> ();
			jumpSlideClip = Resources.Load<AudioClip > ("Sounds/EvacGameSounds/Shared/JumpSlide");
			landClip = Resources.Load<AudioClip> ("Sounds/EvacGameSounds/Shared/Land");
		}

		terrainTransform = GameObject.Find ("TerrainAttachedObjects").transform;

		hasJumped = false;
		slidingTime = -1f;
		rotationTime = 0f;

		myAnimator.SetFloat ("Direction", 0f);
	}
	
	// Update is called once per frame
	void Update ()
	{
		switch (currentPhase) {
			case JumpAndSlidePhase.Rotate:
				rotationTime += Time.deltaTime;

				// Slerp takes the growing rotationTime as its factor, so the turn speeds up and is
				// forced to end after one second. The goal yaw faces against the slide's up axis.
				if (rotationTime > 1f) {
					currentPhase =JumpAndSlidePhase.WaitSlide;
				} else {
					Quaternion newRotation = Quaternion.Euler (0f, Quaternion.LookRotation (-slideGameObject.transform.up).eulerAngles.y, 0f);
					transform.rotation = Quaternion.Slerp (transform.rotation, newRotation, rotationTime);
				}
				break;

			case JumpAndSlidePhase.WaitSlide:
				// Claiming the slide and switching to Jump in the same frame lets only one person
				// jump at a time.
				if (slide.free) {
					slide.free = false;
					currentPhase = JumpAndSlidePhase.Jump;
					myAnimator.SetInteger ("IdleVariant", 0);
					myAnimator.SetTrigger ("Jump");

					if (myPerson is UserPassenger && myUserControls.enabled) {
						userPassengerAudioSource.clip = jumpSlideClip;
						userPassengerAudioSource.loop = true;
						userPassengerAudioSource.Play();
					}
				}
				break;

			case JumpAndSlidePhase.Jump:
				AnimatorStateInfo currentState = myAnimator.GetCurrentAnimatorStateInfo (0);
				if (currentState.IsName ("Jump")) {
					if (!hasJumped) {
						AnimatorStateInfo animatorInfo = myAnimator.GetCurrentAnimatorStateInfo (0);
						// Past half the jump animation, the slide is released for the next person;
						// hasJumped makes this happen once.
						if (animatorInfo.normalizedTime > 0.5f) {
							hasJumped = true;
							slide.free = true;
						}
					}

					// Lowers the person by normalizedTime squared per second, for example 0.36
					// units per second at 0.6, so the drop accelerates through the jump.
					transform.position = new Vector3 (transform.position.x, transform.position.y - Mathf.Pow(myAnimator.GetCurrentAnimatorStateInfo (0).normalizedTime, 2) * Time.deltaTime, transform.position.z);

					// The -1 sentinel makes the path's start point be recorded only once.
					if (myAnimator.GetCurrentAnimatorStateInfo (0).normalizedTime > 0.8f && slidingTime == -1f) {
						slidingTime = 0f;
						slidingStartPosition = transform.position;
						currentPhase = JumpAndSlidePhase.Slide;
					}
				}

				break;

			case JumpAndSlidePhase.Slide:
				Bounds slideBounds = slideGameObject.GetComponent<Renderer> ().bounds;
				Transform slideTransform = slideGameObject.transform;
				Vector3 offsetPosition = slideBounds.min - slideTransform.position;
				// The slide's x Euler angle sets both the speed and the depth of the path.
				float slideEndAngle = slideTransform.rotation.eulerAngles.x;

				// The speed factor sqrt(angle - 265) / 7 needs an angle of at least 265; at 300 it
				// is about 0.845, so the slide takes about 1.2 seconds.
				slidingTime += Time.deltaTime * Mathf.Sqrt(slideEndAngle - 270f + 5) / 7f;

				// The goal's x and z are the far bounds corner shifted by the offset from the
				// pivot to the min corner. Its height dips by slidingTime times (angle - 260) /
				// 25, which is 1.6 at 300 degrees. After 0.35 the factor becomes 0.7 -
				// slidingTime, and both forms give 0.25 - 0.35 * 1.6 at 0.35, so the path is
				// continuous at its lowest point.
				if (slidingTime >= 0f && slidingTime < 0.35f) {
					// First two parts of the slide
					transform.position = Vector3.Lerp (slidingStartPosition, new Vector3 (slideBounds.max.x + offsetPosition.x, 0.25f + terrainTransform.position.y  - (slidingTime * ((slideEndAngle - 260)/slideYPosCorrection)), slideBounds.max.z + offsetPosition.z), slidingTime);
				} else if (slidingTime >= 0.35f && slidingTime < 0.99f) {
					// Third part of the slide
					transform.position = Vector3.Lerp (slidingStartPosition, new Vector3 (slideBounds.max.x + offsetPosition.x, 0.25f + terrainTransform.position.y - ((0.7f - slidingTime) * ((slideEndAngle - 260)/slideYPosCorrection)), slideBounds.max.z + offsetPosition.z), slidingTime);
				} else {
					// Last phase to avoid rotation
					transform.position = Vector3.Lerp (slidingStartPosition, new Vector3 (slideBounds.max.x + offsetPosition.x, terrainTransform.position.y, slideBounds.max.z + offsetPosition.z), slidingTime);
				}

				// Passes the slide's tilt, relative to 270 degrees, to the animator.
				myAnimator.SetFloat ("Direction", slideEndAngle - 270f);
				// The rise trigger is set on every frame past 0.85; the clip comparison plays the
				// landing sound only once.
				if (slidingTime > 0.85f) {
					myAnimator.SetTrigger ("RaiseAfterSliding");

					if (myPerson is UserPassenger && myUserControls.enabled && userPassengerAudioSource.clip != landClip) {
						userPassengerAudioSource.clip = landClip;
						userPassengerAudioSource.loop = false;
						userPassengerAudioSource.Play();
					}
				}
				// Vector3.Lerp clamps its factor, so from 1 on the person stands at the slide's
				// foot.
				if (slidingTime > 1f) {
					currentPhase = JumpAndSlidePhase.Rise;
				}

				break;

			case JumpAndSlidePhase.Rise:
				// Controls are restored and completed is set on each frame this phase runs.
				if (myPerson is UserPassenger && myUserControls.enabled) {
					myUserControls.EnableInteraction ();
				}
				completed = true;
				break;
			}
	}

	void Rotate() {
		// Rotate with the slide.
		float floorAngle = Utils.FloorAngle (transform.rotation, slideGameObject.transform.rotation);
		if (floorAngle > 40f || floorAngle < -40f) {
			myAnimator.SetFloat ("Direction", floorAngle);
		} else if (floorAngle > 5f || floorAngle < -5f) {
			myAnimator.SetFloat ("Direction", 0f);
			transform.Rotate (new Vector3 (0f, floorAngle, 0f));
		} else {
			myAnimator.SetFloat ("Direction", 0f);
			currentPhase = JumpAndSlidePhase.WaitSlide;
		}
	}

	public override void SafelyDestroy()
	{
		if (!completed) {
			// The slide is held only from the claim in WaitSlide until the half-jump release, so
			// only that window frees it here.
			if (currentPhase == JumpAndSlidePhase.Jump && !hasJumped) {
				slide.free = true;
			}
			// Stops the sound only while it is still the looping jump clip, leaving a landing
			// sound to play on.
			if (userPassengerAudioSource != null && userPassengerAudioSource.clip == jumpSlideClip && userPassengerAudioSource.loop) {
				userPassengerAudioSource.Stop ();
			}
			if (myPerson is UserPassenger && myUserControls.enabled) {
				myUserControls.EnableInteraction ();
			}
		}

		base.SafelyDestroy ();
	}
}
