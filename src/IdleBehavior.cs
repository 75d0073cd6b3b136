/*
 * Keeps a person idle in place. For about the first second it zeroes their locomotion and eases
 * them onto their seat's local origin. After that, at intervals, it switches the animator off when
 * the person is far from the player. When the person is near, it picks random idle variants for
 * people other than the user passenger and snaps seated people back into place. Becoming visible
 * re-enables the animator and replays the last part of the easing.
 */
using UnityEngine;

public class IdleBehavior : MelmevelBehavior {

	private Animator myAnimator;
	private MelmevelLocomotion locomotion;
	private Transform user;

    private float timeFromStart;

	private Person person;
    private Vector3 startPosition;
    private Quaternion startRotation;

    private Seat currentSeat;

    private bool isChild;

    private Transform myTransform;

	// Use this for initialization
	void Start()
	{
        myTransform = this.GetComponent<Transform>();
		myAnimator = GetComponent<Animator>();
		myAnimator.enabled = true;

		locomotion = new MelmevelLocomotion(myAnimator);

        person = GetComponent<Person>();

        isChild = false;
        if (person is Passenger)
        {
            PassengerPersonalizationManager personalizationManager = GetComponent<PassengerPersonalizationManager>();
            if (personalizationManager && personalizationManager.child)
            {
                isChild = true;
            }
        }

		user = GameObject.FindGameObjectWithTag("Player").transform;

		timeFromStart = 0f;

        // Alignment below works on the local pose, easing it toward the local origin, or 0.1 above
        // it for a seated child.
        startPosition = myTransform.localPosition;
        startRotation = myTransform.localRotation;

        currentSeat = person.GetCurrentSeat();
	}

	// Update is called once per frame
	void Update()
	{
        if(timeFromStart > 1)
        {
            timeFromStart += Time.deltaTime;
            // The check only runs on frames where the whole number of hundredths of a second is a
            // multiple of 25. For example, 1.25 seconds gives 125 and passes, while 1.26 gives 126
            // and is skipped, so it runs only now and then, depending on frame timing.
            if ((int)(timeFromStart * 100f)%25 == 0)
            {
                float distance = Utils.FloorDistance(user.position, myTransform.position);
                if (distance > SimulationManager.simulationManagerInstance.noAnimDistance)
                {
                    // A transition in progress keeps the animator running until a later check.
                    if (myAnimator.enabled && !myAnimator.IsInTransition(0))
                    {
                        myAnimator.enabled = false;
                    }
                }
                else
                {
                    if (!myAnimator.enabled)
                    {
                        myAnimator.enabled = true;
                    }

                    if (!(person is UserPassenger))
                    {
                        if (!person.isSeated)
                        {
                            // Standing: of 75 values, 10 give variant 1, 5 give 4 and 10 give 7,
                            // and the other 50 give -1, so two thirds of checks choose -1.
                            int ignore = UnityEngine.Random.Range(0, 75);
                            if (ignore < 10)
                            {
                                myAnimator.SetInteger("IdleVariant", 1);
                            }
                            else if (ignore < 15)
                            {
                                myAnimator.SetInteger("IdleVariant", 4);
                            }
                            else if (ignore < 25)
                            {
                                myAnimator.SetInteger("IdleVariant", 7);
                            }
                            else
                            {
                                myAnimator.SetInteger("IdleVariant", -1);
                            }
                        }
                        else if (!person.isBracing)
                        {
                            // Seated and not bracing: of 200 values, 5 give 1, 20 give 2, 10 give
                            // 3, 10 give 4, 20 give 5 and 5 give 6, and the other 130 give -1.
                            int ignore = UnityEngine.Random.Range(0, 200);
                            if (ignore < 5)
                            {
                                myAnimator.SetInteger("IdleVariant", 1);
                            }
                            else if (ignore < 25)
                            {
                                myAnimator.SetInteger("IdleVariant", 2);
                            }
                            else if (ignore < 35)
                            {
                                myAnimator.SetInteger("IdleVariant", 3);
                            }
                            else if (ignore < 45)
                            {
                                myAnimator.SetInteger("IdleVariant", 4);
                            }
                            else if (ignore < 65)
                            {
                                myAnimator.SetInteger("IdleVariant", 5);
                            }
                            else if (ignore < 70)
                            {
                                myAnimator.SetInteger("IdleVariant", 6);
                            }
                            else
                            {
                                myAnimator.SetInteger("IdleVariant", -1);
                            }
                        }
                    }
                    // Realigns with the seat in case there's been some small miscalculation. Apparently, this happens when the user shares the animation with the character. Not by much, but it's noticeable (up to about 35cm errors).
                    if (currentSeat != null && currentSeat.row != 0 && ((myTransform.localPosition.z > 0.0005f || myTransform.localPosition.z < -0.0005f) || (myTransform.localPosition.x > 0.0005f || myTransform.localPosition.x < -0.0005f) || (myTransform.localPosition.y > 0.0005f || myTransform.localPosition.y < -0.0005f)))
                    {
                        if (person.isSeated && isChild)
                        {
                            myTransform.localPosition = new Vector3(0, 0.1f, 0f);
                        } 
                        else
                        {
                            myTransform.localPosition = Vector3.zero;
                        }
                        myTransform.localRotation = Quaternion.identity;
                    }
                }
	        }
        }
        else
        {
            timeFromStart += Time.deltaTime;
            locomotion.Do(0, 0);

            // Alignment to the seat
            if (currentSeat != null && currentSeat.row != 0)
            {
                if (person.isSeated && isChild)
                {
                    // The Lerp fraction is the elapsed time, so the pose moves from the captured
                    // start to the target over one second, for example halfway at 0.5 seconds.
                    myTransform.localPosition = Vector3.Lerp(startPosition, new Vector3(0f, 0.1f, 0f), timeFromStart);
                }
                else
                {
                    myTransform.localPosition = Vector3.Lerp(startPosition, Vector3.zero, timeFromStart);
                }
                myTransform.localRotation = Quaternion.Lerp(startRotation, Quaternion.identity, timeFromStart);
            }


        }
	}

    void OnBecameVisible ()
    {
        myAnimator.enabled = true;
        // Setting 0.8 sends Update back into the startup branch for about 0.2 seconds, easing
        // again from 80% of the way between the captured start pose and the seat target.
        timeFromStart = 0.8f; //Skip timeFromStart > 1 if since manipulation will use more code just to deal with it's limitation
    }
	
    public override void SafelyDestroy()
    {
        // If the character is destroyed, disable the idle animation
        if(myAnimator && myAnimator.enabled)
        {
            // Resetting IdleVariant to 0 needs an enabled animator, so a person whose animator was
            // switched off for distance keeps their last variant.
            myAnimator.SetInteger("IdleVariant", 0);
        }
        base.SafelyDestroy();
    }
}
