/*
 * Plays a take-and-wear life vest animation and shows the pouch, hand and neck vest props in turn
 * as the clip advances. For a crew member, the neck vest is shown at once and completeAfterMoving
 * starts true, so the behaviour ends on the first frame outside those special states with no
 * transition. Other people are first asked to sit. Once seated, they get the vest trigger, with a
 * NoHead variant for a user on Oculus Rift, and the sound plays. When the vest state has played
 * and ends, hasLifeVest is set, the audio is settled and controls are re-enabled. SafelyDestroy
 * forces the same end state.
 */
using UnityEngine;

public class TakeAndWearLifeVestBehavior : MelmevelBehavior 
{
	private bool completeAfterMoving;
	private Animator myAnimator;
	private Person myPerson;
	private UserControls myUserControls;
	private GameObject lifeVestPouch;
	private GameObject lifeVestHand;
	private GameObject lifeVestNeck;
	private AudioSource myAudioSource;
	private bool removeAudioSource;

	void Start()
	{
		completed = false;
		myAnimator = GetComponent<Animator>();
		myAnimator.enabled = true;
		myAnimator.SetInteger("IdleVariant", 0);
		myPerson = GetComponent<Person>();

		// The hand and pouch props are only looked up for non-crew people whose neck vest exists.
		Transform neckVest = transform.Find("Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/LifeVest");
		if (neckVest)
		{
			lifeVestNeck = neckVest.gameObject;
		}

		if (myPerson is CrewMember)
		{
			if (lifeVestNeck)
			{
				lifeVestNeck.SetActive(true);
			}
			completeAfterMoving = true;
		}
		else
		{
		
			completeAfterMoving = false;

			if (lifeVestNeck)
			{
				Transform pouch = transform.Find("Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/Bip001 R Clavicle/Bip001 R UpperArm/Bip001 R Forearm/Bip001 R Hand/LifeVest_Pouch");
				if (pouch)
				{
					lifeVestPouch = pouch.gameObject;
				}
				lifeVestHand = transform.Find("Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/Bip001 R Clavicle/Bip001 R UpperArm/Bip001 R Forearm/Bip001 R Hand/LifeVest").gameObject;
			}

			if (myPerson is UserPassenger)
			{
				myUserControls = GetComponent<UserControls>();
				if (myUserControls.enabled)
				{
					myUserControls.DisableInteraction(false);
				}
			}
		}
	
		//Add Sounds to character
		removeAudioSource = false;
		myAudioSource = GetComponent<AudioSource>();
		// A temporary 3D audio source is added only when none exists and the person is within 5
		// floor units of the Player-tagged object; removeAudioSource records that it must be
		// removed at the end.
		if (!myAudioSource && (Utils.FloorDistance(GameObject.FindGameObjectWithTag("Player").transform.position, transform.position) < 5f ) )
		{
			myAudioSource = gameObject.AddComponent<AudioSource>();
			myAudioSource.spatialBlend = 1;
			myAudioSource.maxDistance = 15;
			removeAudioSource = true;
		}
		if (myAudioSource)
		{
			myAudioSource.clip = Resources.Load<AudioClip>("Sounds/LifeVest/TakePutOnLifeVest");
			myAudioSource.volume = 0.1f;
			myAudioSource.loop = false;
		}
	}

	void Update () 
	{
		AnimatorStateInfo currentStateInfo = myAnimator.GetCurrentAnimatorStateInfo(0);

		if (currentStateInfo.IsName("TakeAndWearLifeVest") || currentStateInfo.IsName("TakeAndWearLifeVestNoHead")) 
		{
			completeAfterMoving = true;
			if (lifeVestNeck)
			{
				// The props switch on in windows of clip progress: pouch 0.1 to 0.4, hand 0.4 to
				// 0.55, neck after 0.55; at 0.5 only the hand vest is visible.
				lifeVestNeck.SetActive((currentStateInfo.normalizedTime > 0.55f));
			}
			if (lifeVestHand)
			{
				lifeVestHand.SetActive((currentStateInfo.normalizedTime > 0.4f && currentStateInfo.normalizedTime < 0.55f));
			}
			if (lifeVestPouch)
			{
				lifeVestPouch.SetActive((currentStateInfo.normalizedTime > 0.1f && currentStateInfo.normalizedTime < 0.4f));
			}
		} 
		else if (currentStateInfo.IsName("SitDownOnSeatBlock") || currentStateInfo.IsName("SitDownOnAisle")) 	{
			// isSeated becomes true while a sit-down state plays, which lets the next idle frame
			// trigger the vest animation instead of asking to sit again.
			myPerson.isSeated = true;
		}
		else if (!myAnimator.IsInTransition(0))
		{
			if (completeAfterMoving)
			{
				myPerson.hasLifeVest = true;
				if (myAudioSource)
				{
					if (removeAudioSource)
					{
						Destroy(myAudioSource);
					}
					else
					{
						// An audio source that was already there is set to volume 1 after Start
						// lowered it to 0.1.
						myAudioSource.volume = 1;
					}
				}
				if (myPerson is UserPassenger) 
				{
					if (myUserControls.enabled) 
					{
						myUserControls.EnableInteraction();
					}
				}
				completed = true;
			}
			else
			{
				if (!myPerson.isSeated)
				{	
					// This asks the person to sit and returns before the sound; the vest trigger
					// follows on a later frame once isSeated is set.
					myAnimator.SetBool("Seated", true);
					return;
				} 
				else if((myPerson is UserPassenger) && myUserControls.myOutputDevice == MelmevelEnums.OutputDevice.OculusRift)
				{
					myAnimator.SetTrigger("TakeAndWearLifeVestNoHead");
				}
				else {
					myAnimator.SetTrigger("TakeAndWearLifeVest");
				}

				// The isPlaying check keeps the clip from restarting if this branch runs on more
				// than one frame before the vest state begins.
				if (myAudioSource && !myAudioSource.isPlaying)
				{	
					myAudioSource.Play();
				}
			}	
		}
	}

	public override void SafelyDestroy ()
	{
		// If interrupted, the final state is applied directly: vest given, neck vest shown, hand
		// and pouch hidden.
		myPerson.hasLifeVest = true;
		if (lifeVestNeck)
		{
			lifeVestNeck.SetActive(true);
		}
		if (lifeVestHand)
		{
			lifeVestHand.SetActive(false);
		}
		if (lifeVestPouch)
		{
			lifeVestPouch.SetActive(false);
		}
		if (myPerson is UserPassenger) 
		{
			if (myUserControls.enabled) 
			{
				myUserControls.EnableInteraction();
			}
		}
		if (myAudioSource)
		{
			if (removeAudioSource)
			{
				Destroy(myAudioSource);
			}
			else
			{
				myAudioSource.volume = 1;
			}
		}
		base.SafelyDestroy();
	}




}
