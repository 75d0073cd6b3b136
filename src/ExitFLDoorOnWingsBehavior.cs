/*
 * Takes a person out through a named door. The person is first turned to face the door's
 * direction. Only then, when the door is free, does the person claim it and trigger the exit
 * animation, which uses the same ExitOnRaft state as the raft exit. After the animation ends the
 * door is freed, the user passenger's input is re-enabled and the behavior completes. The
 * isRotating and completeAfterMoving flags carry the current stage between Update calls, and
 * SafelyDestroy reverses the input lock and the door claim when the exit is cut short.
 */
using UnityEngine;

public class ExitFLDoorOnWingsBehavior : MelmevelBehavior {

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
		// isRotating starts true, so turning happens before any door check and the door is not
		// held while turning.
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
            if (!myAnimator.GetCurrentAnimatorStateInfo(0).IsName("TurnOnSpot") && !myAnimator.IsInTransition(0))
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
                    door.free = false;
                    myAnimator.SetTrigger(animationName);
                    completeAfterMoving = true;
                }
            }
        }
	}

	private void RotateAndExit()
	{
		// Example: with an angle of -70 the animator receives Direction -70 and turns on the spot.
		// With -10 the body is rotated by -10 at once. With 2, rotation ends and isRotating is
		// cleared.
		float angle = Utils.FloorAngle(transform.rotation, door.transform.rotation);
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
        // If not completed, enables interaction and free the door if this person claimed it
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
