/*
 * Plays a life-vest inflation animation chosen by posture: seated, on a seat block, or standing.
 * Start caches the animator, the person and the vest renderer, disables a user's controls and sets
 * up an optional inflate sound. Update keeps firing the InflateLifeVest trigger until the chosen
 * state plays and animates the vest blend shape during that state. Afterwards it restores sound,
 * shape and controls and sets hasInflatedLiveVest.
 */
using UnityEngine;


public class InflateLifeVestBehavior : MelmevelBehavior
{
	private bool completeAfterMoving;

	private Animator myAnimator;
	private string animationName;
	private Person myPerson;
	private UserControls myUserControls;
	private SkinnedMeshRenderer lifeVestNeck;

	private AudioSource myAudioSource;
	private bool removeAudioSource;

	void Start ()
	{
		completed = false;
		completeAfterMoving = false;

		myAnimator = GetComponent<Animator> ();
		myAnimator.enabled = true;

		myPerson = GetComponent<Person> ();

		// Being seated takes precedence over the OnSeatBlock animator flag; any other case uses
		// the standing animation.
		if (myPerson.isSeated) {
			animationName = "InflateLifeVestSeated";
		} else if (myAnimator.GetBool ("OnSeatBlock")) {
			animationName = "InflateLifeVestOnSeatBlock";
		} else {
			animationName = "InflateLifeVestStanding";
		}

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
		if (!myAudioSource && Utils.FloorDistance(GameObject.FindGameObjectWithTag ("Player").transform.position, transform.position) < 5f) {
			myAudioSource = gameObject.AddComponent<AudioSource> ();
			// A spatialBlend of 1 makes the added source fully 3D, so the 15-unit maxDistance
			// attenuates it with distance.
			myAudioSource.spatialBlend = 1f;
			myAudioSource.maxDistance = 15f;
			removeAudioSource = true;
		}
		if (myAudioSource) {
			myAudioSource.clip = Resources.Load<AudioClip> ("Sounds/LifeVest/InflateLifeVest");
			myAudioSource.volume = 0.7f;
			myAudioSource.loop = false;
		}
	}
	
	void Update ()
	{
		AnimatorStateInfo currentState = myAnimator.GetCurrentAnimatorStateInfo (0);
		if (currentState.IsName (animationName)) {
			completeAfterMoving = true;
			if (lifeVestNeck) {
				// The weight drops linearly from 100 at normalized time 0.33 to 0 at 0.66 of the
				// inflate state.
				if (currentState.normalizedTime > 0.33f && currentState.normalizedTime < 0.66f) {
					lifeVestNeck.SetBlendShapeWeight (0, 100f - 100f * ((myAnimator.GetCurrentAnimatorStateInfo (0).normalizedTime - 0.33f) / 0.33f));
				} else if (currentState.normalizedTime > 0.6f) {
					lifeVestNeck.SetBlendShapeWeight (0, 0f);
				}
			}
		} else if (!myAnimator.IsInTransition (0)) {
			// Runs only outside the inflate state and outside transitions, so the cleanup below
			// waits until the animator has fully left that state.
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
				if (myPerson is UserPassenger && myUserControls.enabled) {
					myUserControls.EnableInteraction ();
				}
				myPerson.hasInflatedLiveVest = true;
				completed = true;
			} else {
				// The trigger is set on every idle frame until the animator enters the state; the
				// isPlaying check starts the sound only once.
				myAnimator.SetTrigger ("InflateLifeVest");
				if (myAudioSource && !myAudioSource.isPlaying) {
					myAudioSource.Play ();
				}
			}
		}
	}

	public override void SafelyDestroy()
	{
		// If the behavior is interrupted, the vest still counts as inflated, and sound, shape and
		// controls are restored as on normal completion.
		if (!completed) {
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
			myPerson.hasInflatedLiveVest = true;
		}

		base.SafelyDestroy ();
	}
}
