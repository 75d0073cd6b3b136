/*
 * Has a person try to take a life vest: it asks them to sit, plays the TryTakingLifeVest animation
 * and completes when it ends, leaving a user's controls disabled only for that time.
 */
using UnityEngine;

public class TryTakingLifeVestBehavior : MelmevelBehavior 
{
	private bool completeAfterMoving;
	private Animator myAnimator;
	private Person myPerson;
	private UserControls myUserControls;

	void Start()
	{
	
		completed = false;

		myAnimator = GetComponent<Animator>();
		myAnimator.enabled = true;
		myAnimator.SetInteger("IdleVariant", 0);
		myPerson = GetComponent<Person>();
		
		completeAfterMoving = false;

		if (myPerson is UserPassenger)
		{
			myUserControls = GetComponent<UserControls>();
			if (myUserControls.enabled)
			{
				myUserControls.DisableInteraction(false);
			}
		}
	
	}

	void Update () 
	{
		AnimatorStateInfo currentStateInfo = myAnimator.GetCurrentAnimatorStateInfo(0);

		if (currentStateInfo.IsName("TryTakingLifeVest")) 
		{
			// Entering the state arms completion; the first later frame outside it with no
			// transition completes the behaviour.
			completeAfterMoving = true;
		}
		else if (currentStateInfo.IsName("SitDownOnSeatBlock") || currentStateInfo.IsName("SitDownOnAisle")) 	{
			myPerson.isSeated = true;
		}
		else if (!myAnimator.IsInTransition(0))
		{
			if (completeAfterMoving)
			{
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
				// The Seated request returns early; isSeated is set by the sit-down branch above
				// on later frames.
				if (!myPerson.isSeated)
				{		
					myAnimator.SetBool("Seated", true);
					return;
				}
				myAnimator.SetTrigger("TryTakingLifeVest");			
			}	
		}
	}

	public override void SafelyDestroy ()
	{	
		// If interrupted, only the user's controls are restored.
		if (myPerson is UserPassenger) 
		{
			if (myUserControls.enabled) 
			{
				myUserControls.EnableInteraction();
			}
		}
		base.SafelyDestroy();
	}




}
