/*
 * Takes a seated person out through an overwing door and then has them inflate their life vest.
 * When the door is free it is claimed and the person is eased onto their seat's position and
 * rotation over 0.2 seconds. The left or right overwing exit animation is then triggered and the
 * seat released, after which the InflateLifeVest trigger starts the standing inflation, during
 * which the vest neck blend shape closes. After that animation ends, the door is freed, any audio
 * source added here is removed, input is restored and the vest is marked inflated. Update advances
 * through isAligning, inflateAfterMoving and completeAfterMoving, and AlignAndExit handles
 * alignment and the first trigger.
 */
using UnityEngine;

public class ExitOverwingDoorAndInflateBehavior : MelmevelBehavior {

	private const float alignmentDuration = 0.2f;

	private bool isAligning;
	private bool inflateAfterMoving;
    private float alignmentTime;

	// Door
	private Door door;

	// Class variables
	private Vector3 startPosition;
	private Quaternion startRotation;

	private string firstAnimationName;
	private bool completeAfterMoving;

	private Animator myAnimator;
	private string secondAnimationName;
    private Person myPerson;
    private UserControls myUserControls;
    private SkinnedMeshRenderer lifeVestNeck;
    private AudioSource myAudioSource;
    private bool removeAudioSource;

	// Use this for initialization
	void Start()
	{
		completed = false;
		completeAfterMoving = false;
		inflateAfterMoving = false;

		door = GameObject.Find(target).GetComponent<Door>();

		myAnimator = GetComponent<Animator>();
		myAnimator.enabled = true;

        myPerson = GetComponent<Person>();
		
		if (myPerson is UserPassenger)
        {
            myUserControls = GetComponent<UserControls>();
            myUserControls.DisableInteraction(false);
        }

		// Any target name containing an upper-case L selects the left-side exit animation; every
		// other name uses the right-side one.
		if (target.Contains ("L")) {
			firstAnimationName = "OverwingExitLeft";
		}
		else {
			firstAnimationName = "OverwingExitRight";
		}
		secondAnimationName = "InflateLifeVestStanding";

		Transform neckObject = transform.Find("Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/LifeVest");
		if (neckObject)
        {
            lifeVestNeck = neckObject.GetComponent<SkinnedMeshRenderer>();
        }
        removeAudioSource = false;
        myAudioSource = GetComponent<AudioSource>();
        // An audio source is only added when the person has none and is within 5 floor units of
        // the player. removeAudioSource records that it was added here, so it is destroyed at the
        // end rather than kept.
        if (!myAudioSource && Utils.FloorDistance(GameObject.FindGameObjectWithTag("Player").transform.position, transform.position) < 5f)
        {
            myAudioSource = gameObject.AddComponent<AudioSource>();
            myAudioSource.maxDistance = 15;
            removeAudioSource = true;
        }
        if (myAudioSource)
        {
            myAudioSource.clip = Resources.Load<AudioClip>("Sounds/LifeVest/InflateLifeVest");
            myAudioSource.volume = 0.7f;
            myAudioSource.loop = false;
        }
	}

	// Update is called once per frame
	void Update()
	{
		AnimatorStateInfo baseLayerInfo = myAnimator.GetCurrentAnimatorStateInfo(0);

        if (baseLayerInfo.IsName(secondAnimationName))
        {
            // Reaching the inflate state marks the sequence as ready to finish; the finishing
            // branch below then runs on the first frame after this state ends.
            completeAfterMoving = true;
            if (lifeVestNeck)
            {
                if (baseLayerInfo.normalizedTime > 0.33f)
                {
                    if (baseLayerInfo.normalizedTime < 0.66f)
                    {
                        // Example: normalized time 0.33 gives weight 100, 0.495 gives 50 and 0.66
                        // gives 0, so the neck closes linearly over the middle third of the
                        // animation. Before 0.33 the weight is not touched.
                        lifeVestNeck.SetBlendShapeWeight(0, 100 - 100 * ((myAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime - 0.33f) / 0.33f));
                    }
                    else if (baseLayerInfo.normalizedTime > 0.6f) //Departure from 1/3 to allow some leniency and to be sure it closes by the time the inflate animation ends
                    {
                        lifeVestNeck.SetBlendShapeWeight(0, 0);
                    }
                }
            }
        }
        else if (!baseLayerInfo.IsName(firstAnimationName) && !baseLayerInfo.IsName("TurnOnSpot") && !myAnimator.IsInTransition(0) ) //Avoids low frame rate bug
		{
			if (completeAfterMoving)
			{
				if (myPerson is UserPassenger)
                {
                    myUserControls.EnableInteraction();
                }
                if (myAudioSource)
                {
                    if (removeAudioSource)
                    {
                        Destroy(myAudioSource);
                    }
                    else
                    {
                        myAudioSource.volume = 1f;
                    }
                }
                if (lifeVestNeck)
                {
                    lifeVestNeck.SetBlendShapeWeight(0, 0);
                }
                if (myPerson is UserPassenger && myUserControls.enabled)
                {
                    myUserControls.EnableInteraction();
                }

                myPerson.hasInflatedLiveVest = true;

				door.free = true;

				completed = true;
			}
			else if (inflateAfterMoving)
			{
                myAnimator.SetBool("OnSeatBlock", false);
                myPerson.currentAisles.Clear();
                myPerson.chosenExit = target;
                // Once the trigger's transition starts, IsInTransition blocks this branch and the
                // inflate-state check above takes over, so this normally fires once. The isPlaying
                // check keeps the clip from restarting.
                myAnimator.SetTrigger("InflateLifeVest");
                if (myAudioSource && !myAudioSource.isPlaying)
                {
                    myAudioSource.Play();
                }
            }
			else if (isAligning)
			{
                if (alignmentTime > 0)
                {
                    // The fraction is (0.2 - alignmentTime) / 0.2, so it is 0 on the first frame
                    // and 0.5 after 0.1 seconds. Frames rarely land exactly on 0.2 seconds, so
                    // AlignAndExit measures the distance again afterwards.
                    transform.position = Vector3.Lerp(startPosition, myPerson.GetCurrentSeat().gameObject.transform.position, (alignmentDuration - alignmentTime) / alignmentDuration);
                    transform.rotation = Quaternion.Lerp(startRotation, myPerson.GetCurrentSeat().gameObject.transform.rotation, (alignmentDuration - alignmentTime) / alignmentDuration);

                    alignmentTime -= Time.deltaTime;
                }
                else
                {
                    AlignAndExit();
                }
			}
			else if (door.free)
			{
				door.free = false;
				AlignAndExit();
			}
		}
    }

    private void AlignAndExit()
    {
        float distance = Utils.FloorDistance(transform.position, myPerson.GetCurrentSeat().gameObject.transform.position);
        // Within 0.05 floor units the person counts as aligned. An offset above 0.01 is snapped
        // onto the seat's pose, and a smaller one is left as it is.
        if (distance > 0.05f)
        {
            isAligning = true;
            alignmentTime = alignmentDuration;
            startPosition = transform.position;
            startRotation = transform.rotation;
        }
        else
        {
            isAligning = false;
            if (distance > 0.01f)
            {
                transform.position = myPerson.GetCurrentSeat().gameObject.transform.position;
                transform.rotation = myPerson.GetCurrentSeat().gameObject.transform.rotation;
            }
            myAnimator.SetTrigger (firstAnimationName);
            // The seat is released only after its pose has been used, since the alignment steps
            // above read GetCurrentSeat.
            myPerson.AssignSeat(null);
            inflateAfterMoving = true;
        }
    }

    /// <summary>
    /// If the character is destroyed, enables the interaction and either inflate the vest or signal to the other characters that they can use the door if it's not completed
    /// </summary>
    public override void SafelyDestroy()
    {
        if (!completed)
        {
            if (myPerson is UserPassenger)
            {
                myUserControls.EnableInteraction();
            }
            if (inflateAfterMoving)
            {
                myAnimator.SetBool("OnSeatBlock", false);
                myPerson.currentAisles.Clear();
                myPerson.chosenExit = target;
                if (myAudioSource)
                {
                    if (removeAudioSource)
                    {
                        Destroy(myAudioSource);
                    }
                    else
                    {
                        myAudioSource.volume = 1f;
                    }
                }
                if (lifeVestNeck)
                {
                    lifeVestNeck.SetBlendShapeWeight(0, 0);
                }
                myPerson.hasInflatedLiveVest = true;
            }
            // One of these two flags is set in the same frame the door is claimed, and the door
            // stays held until completion, so together they show that this person holds the door.
            if (isAligning || inflateAfterMoving)
            {
                door.free = true;
            }
        }
        base.SafelyDestroy();
    }
}
