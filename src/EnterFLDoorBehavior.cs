/*
 * Moves a person out through a named door. When the door is free the person claims it, turns until
 * facing the door's direction and plays the ExitOnRaft animation, and after that animation ends
 * the door is released and the behavior is marked completed. Update steps through this each frame
 * using isRotating and completeAfterMoving. RotateAndExit does the turning and sets the exit
 * trigger. SafelyDestroy gives back the door and user input if the sequence is cut short.
 */
using UnityEngine;

public class EnterFLDoorBehavior : MelmevelBehavior {

	private bool completeAfterMoving;
	private bool isRotating;

	// Door
	private Door door;

	private Animator myAnimator;
    private Person myPerson;
    private string animationName;
    private UserControls myUserControls;

    // Use this for initialization
	void Start()
	{
		completed = false;
		completeAfterMoving = false;
		isRotating = false;

		door = GameObject.Find(target).GetComponent<Door>();

		myAnimator = GetComponent<Animator>();
		myAnimator.enabled = true;

        myPerson = GetComponent<Person>();

		animationName = "ExitOnRaft";

        myPerson.chosenExit = target;
        myPerson.currentAisles.Clear();
        if (myPerson is UserPassenger)
        {
            myUserControls = GetComponent<UserControls>();
            if (myUserControls.enabled)
            {
                myUserControls.DisableInteraction(false);
            }
        }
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
                    if (myPerson is UserPassenger && myUserControls.enabled)
                    {
                        myUserControls.EnableInteraction();
                    }

                    door.free = true;

                    completed = true;
                }
                else if (isRotating)
                {
                    RotateAndExit();
                }
                else if (door.free)
                {
                    // Claiming the door before turning keeps other people, who also wait on
                    // door.free, from entering it during the turn.
                    door.free = false;
                    RotateAndExit();
                }
            }
        }
	}

	private void RotateAndExit()
	{
		float angle = Utils.FloorAngle(transform.rotation, door.transform.rotation);
        // Example: an angle of 60 is passed to the animator as Direction, so the turn animation
        // rotates the body. An angle of 20 is applied at once with transform.Rotate and measured
        // again on the next call. An angle of 3 counts as facing the door and starts the exit.
        if (angle > 40 || angle < -40) //This restricts the animations to 90 degree turns to either side
        {
            isRotating = true;
            myAnimator.SetFloat("Direction", angle);
        }
        else if (angle > 5 || angle < -5)
        {
            isRotating = true;
            myAnimator.SetFloat("Direction", 0);
            transform.Rotate(new Vector3(0f, angle, 0f));
        }
		else
		{
			isRotating = false;
		    myAnimator.SetFloat("Direction", 0);
			myAnimator.SetTrigger(animationName);
			completeAfterMoving = true;
		}
	}

    public override void SafelyDestroy()
    {
        // If not completed and the character is the player passenger, enables interaction
        if (!completed && myPerson is UserPassenger && myUserControls.enabled)
        {
            myUserControls.EnableInteraction();
        }
        // The door is claimed in the same frame that one of these flags becomes set, so only then
        // is it handed back.
        if (!completed && (isRotating || completeAfterMoving))
        {
            door.free = true;
        }
        base.SafelyDestroy();
    }
}
