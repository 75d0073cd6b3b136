/*
 * Plays a rise-up idle to the left when target is Left, and to the right for any other target. It
 * sets IdleVariant to 3 or 5 until the matching state runs, resets it to 0, and completes once the
 * animator has left that state outside a transition.
 */
using UnityEngine;

public class LeanBehavior : MelmevelBehavior
{
	private bool completeAfterMoving;

	private Animator myAnimator;
	private string animationName;

	// Use this for initialization
	void Start ()
	{
		completed = false;
		completeAfterMoving = false;

		myAnimator = GetComponent<Animator> ();
		myAnimator.enabled = true;

		if (target == "Left") {
			animationName = "IdleRiseUpLeft";
		} else {
			animationName = "IdleRiseUpRight";
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (myAnimator.GetCurrentAnimatorStateInfo (0).IsName (animationName)) {
			myAnimator.SetInteger ("IdleVariant", 0);
			completeAfterMoving = true;
		} else if (!myAnimator.IsInTransition (0)) {
			if (completeAfterMoving) {
				// End of the behavior
				completed = true;
			} else {
				if (target == "Left") {
					myAnimator.SetInteger ("IdleVariant", 3);
				} else {
					myAnimator.SetInteger ("IdleVariant", 5);
				}
			}
		}
	}
}
