/*
 * Ends a brace pose: while KeepBracePosition plays and no transition runs, Update keeps setting
 * Brace to false. Once the Animator is in any other state, it clears isBracing and completes on a
 * frame without transition.
 */
using UnityEngine;

public class UnbraceBehavior : MelmevelBehavior 
{
	private bool completeAfterMoving;
	private Animator myAnimator;
	private string animationName;
	private Person myPerson;
	
	void Start()
	{
		completed = false;
		completeAfterMoving = false;
		myAnimator = GetComponent<Animator>();
		myAnimator.enabled = true;
		myPerson = GetComponent<Person>();
		animationName = "KeepBracePosition";
	}

	void Update () 
	{
		// Any other state counts as unbraced, so a person who was not bracing completes on the
		// first frame with no transition.
		if (!myAnimator.GetCurrentAnimatorStateInfo(0).IsName(animationName))
		{
			myPerson.isBracing = false;
			completeAfterMoving = true;
		}
				
		if (!myAnimator.IsInTransition(0))
		{
			if (completeAfterMoving)
			{
				completed = true;
			}
			else
			{
				myAnimator.SetBool("Brace", false);
			}	
		}
	}

	public override void SafelyDestroy ()
	{
		myAnimator.SetBool("Brace", false);
		myPerson.isBracing = false;
		base.SafelyDestroy();
	}
}
