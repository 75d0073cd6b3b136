/*
 * Moves a person out through a named door in two stages. First it turns the person to face the
 * door's direction without holding the door. Then, once the person is facing it and the door is
 * free, it claims the door and triggers the ExitOnRaft animation. After that animation ends, the
 * door is released, user input is restored and the behavior completes. Update runs the stages from
 * isRotating and completeAfterMoving, RotateAndExit does only the turning, and SafelyDestroy
 * undoes the claim and the input lock if the exit is interrupted.
 */
using UnityEngine;

public class ExitFLDoorOnRaftBehavior : MelmevelBehavior {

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
		// Because isRotating starts set, the first passes turn toward the door before the door is
		// ever checked.
		isRotating = true;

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
                    // The door is claimed in the same step that sets completeAfterMoving, and that
                    // is the flag SafelyDestroy uses to decide whether to free it.
                    door.free = false;
                    myAnimator.SetTrigger(animationName);
                    completeAfterMoving = true;
                }
            }
        }
	}

	private void RotateAndExit()
	{
		float angle = Utils.FloorAngle(transform.rotation, door.transform.rotation);
        // Turns of more than 40 degrees either way go through the animator's Direction parameter.
        // Between 5 and 40 degrees the body is rotated instantly. Within 5 degrees rotation stops,
        // so the door can then be claimed.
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
		}
	}

    public override void SafelyDestroy()
    {
        // If not completed, enables interaction and free the door if it was claimed
        if (!completed)
        {
            if (myPerson is UserPassenger && myUserControls.enabled)
            {
                myUserControls.EnableInteraction();
            }
            if (completeAfterMoving)
            {
                door.free = true;
            }
        }
        base.SafelyDestroy();
    }
}
