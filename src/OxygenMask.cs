using UnityEngine;

/** This represents an oxygen mask attached to the overhead lockers. */
public class OxygenMask : MonoBehaviour
{
	/** If true this mask is usable. */
	public bool free;

	/** The animator of this mask. */
	public Animator myAnimator;

	/** The time to wait before deactivating the animator component. */
	private float timeBeforeDeactive;

	/** The time flowing from start or last mask trigger. */
	private float timeFromStartOrTrigger;

	/** Use this for initialization
	 * 
	 * 
	 */
	void Start()
	{
		free = true;
		myAnimator = GetComponent<Animator>();
		timeFromStartOrTrigger = 0;
	    // Before the first trigger, the animator is turned off after 1 second.
	    timeBeforeDeactive = 1.0f;
	}

	/** Update is called once per frame
	 * 
	 * 
	 */
	void Update()
	{
	    if (myAnimator.enabled)
	    {
	        // The animator runs for timeBeforeDeactive seconds and is then turned off, which
	        // freezes the mask in its last pose.
	        if (timeFromStartOrTrigger > timeBeforeDeactive)
	        {
	            // stop playing animation and stay down
	            myAnimator.enabled = false;
	        }
	        else
	        {
	            timeFromStartOrTrigger += Time.deltaTime;
	        }
	    }
	}

	public void TriggerMask()
	{
	    myAnimator.enabled = true;
	    myAnimator.SetBool("Down", true);
	    // With AlwaysAnimate, the animator keeps updating even while the mask is off screen.
	    myAnimator.cullingMode = AnimatorCullingMode.AlwaysAnimate;

	    // The mask gets 2 seconds to finish dropping before the animator is stopped.
	    timeBeforeDeactive = 2.0f;
        timeFromStartOrTrigger = 0;
    }

    public void CanDetach()
    {
        myAnimator.enabled = true;

        // The animator is re-enabled for 10 seconds without changing "Down", so whatever the
        // controller plays at that point can run.
        timeBeforeDeactive = 10f;
        timeFromStartOrTrigger = 0;
    }
}
