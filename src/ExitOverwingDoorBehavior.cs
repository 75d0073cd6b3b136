/*
 * Takes a seated person out through an overwing door. When the door is free it is claimed, the
 * person is eased onto their seat's pose over 0.2 seconds, the left or right overwing exit
 * animation is triggered and the seat is released. On the first frame after that animation ends,
 * the door is freed, OnSeatBlock is cleared, the person's aisles are reset and the door becomes
 * their chosen exit. The user passenger is also moved to the door's OutsideRespawnPlace child and
 * given back input. Rigidbody interpolation stays at Extrapolate for the whole exit and returns to
 * None at the end or in SafelyDestroy.
 */
using UnityEngine;

public class ExitOverwingDoorBehavior : MelmevelBehavior
{
    private const float alignmentDuration = 0.2f;

    private bool completeAfterMoving;
    private bool isAligning;
    private float alignmentTime;

    // Door
    private Door door;

    private Animator myAnimator;
    private string animationName;

    private Person myPerson;

    private Vector3 startPosition;
    private Quaternion startRotation;
    private UserControls myUserControls;
    private Rigidbody myRigidbody;

    // Use this for initialization
    void Start()
    {
        completed = false;
        completeAfterMoving = false;

        door = GameObject.Find(target).GetComponent<Door>();

        myAnimator = GetComponent<Animator>();
        myAnimator.enabled = true;

        myPerson = GetComponent<Person>();
        if (myPerson is UserPassenger)
        {
            myUserControls = GetComponent<UserControls>();
            myUserControls.DisableInteraction(false);
        }

        // A target name containing an upper-case L picks OverwingExitLeft; any other name picks
        // OverwingExitRight.
        if (target.Contains("L"))
        {
            animationName = "OverwingExitLeft";
        }
        else
        {
            animationName = "OverwingExitRight";
        }

        myRigidbody = GetComponent<Rigidbody>();
        myRigidbody.interpolation = RigidbodyInterpolation.Extrapolate; //Added this to make movement smoother, esp with the animations
    }

    // Update is called once per frame
    void Update()
    {
        AnimatorStateInfo baseLayerInfo = myAnimator.GetCurrentAnimatorStateInfo(0);

        if (!baseLayerInfo.IsName(animationName))
        {
            // Avoids low frame rate bug
            if (!myAnimator.GetCurrentAnimatorStateInfo(0).IsName("TurnOnSpot") && !myAnimator.IsInTransition(0)) //It's gonna do nothing until it stops turning and never ends if it's supposed to be turning.
            {
                if (completeAfterMoving)
                {
                    if (myPerson is UserPassenger)
                    {
                        myPerson.GetComponent<Transform>().position = door.GetComponent<Transform>().Find("OutsideRespawnPlace").position;
                        myUserControls.EnableInteraction();
                    }

                    door.free = true;
                    myAnimator.SetBool("OnSeatBlock", false);
                    myPerson.currentAisles.Clear();
                    myPerson.chosenExit = target;

                    myRigidbody.interpolation = RigidbodyInterpolation.None;

                    completed = true;
                }
                else if (isAligning)
                {
                    if (alignmentTime > 0)
                    {
                        // The blend fraction (0.2 - alignmentTime) / 0.2 grows from 0 on the first
                        // frame toward 1; for example, after 0.15 seconds it is 0.75. When the
                        // time runs out, AlignAndExit measures again rather than assuming the seat
                        // was reached.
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
                    // Claiming the door before aligning keeps other people, who wait on door.free,
                    // out of it for the whole exit.
                    door.free = false;
                    AlignAndExit();
                }
            }
        }
    }

    private void AlignAndExit()
    {
        // Example: a floor distance of 0.2 starts another 0.2-second ease, 0.03 is snapped onto
        // the seat at once, and 0.005 is left as it is before the exit is triggered.
        float distance = Utils.FloorDistance(transform.position, myPerson.GetCurrentSeat().gameObject.transform.position);
        if (distance > 0.05f) //Although ideal distance is supposed to be zero, this would greatly prolong the duration of the exit, so some leniency is allowed
        {
            isAligning = true;
            alignmentTime = alignmentDuration;
            startPosition = transform.position;
            startRotation = transform.rotation;
        }
        else
        {
            isAligning = false;
            if (distance > 0.01f) //Barely perceived. Avoid aligning with a seat the traveler his already in.
            {
                transform.position = myPerson.GetCurrentSeat().gameObject.transform.position;
                transform.rotation = myPerson.GetCurrentSeat().gameObject.transform.rotation;
            }
            myAnimator.SetTrigger(animationName);
            myPerson.AssignSeat(null);
            completeAfterMoving = true;
        }
    }

    public override void SafelyDestroy()
    {
        if (!completed)
        {
            if (myPerson is UserPassenger)
            {
                // The user passenger is only moved outside if the exit animation had already
                // started, which matches what a normal completion does.
                if (completeAfterMoving)
                {
                    myPerson.GetComponent<Transform>().position = door.GetComponent<Transform>().Find("OutsideRespawnPlace").position;
                }
                myUserControls.EnableInteraction();
            }

            if (completeAfterMoving)
            {
                myAnimator.SetBool("OnSeatBlock", false);
                myPerson.currentAisles.Clear();
                myPerson.chosenExit = target;
            }

            // Either flag means this person holds the door, because one of them is set in the
            // frame the door is claimed.
            if (isAligning || completeAfterMoving) door.free = true;

            myRigidbody.interpolation = RigidbodyInterpolation.None;
        }
        base.SafelyDestroy();
    }
}
