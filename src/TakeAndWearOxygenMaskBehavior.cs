/*
 * Claims the nearest free oxygen mask within 2 floor units and plays the wear sequence. Start
 * sorts the nearby masks by distance and takes the first free one, clearing its free flag. Without
 * a mask, or for a crew member, Start completes at once. Update follows the animator states. After
 * TakeMask_PRE passes 0.55, LateUpdate pins the mask to the hand placeholder. SlipMask_POST hands
 * the mask to the person and clears that pinning, and Tighten_POST arms completion. Completion
 * happens when none of the chained states is playing and no transition runs.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TakeAndWearOxygenMaskBehavior : MelmevelBehavior 
{
	private bool completeAfterMoving;
	private Animator myAnimator;
	private Person myPerson;
	private UserControls myUserControls;
	private OxygenMask myOxygenMask;
	private Transform maskTransform;
	private bool attachOnHand;
	private Transform handMaskPlaceholder;

	class MaskDistancePair{
		public OxygenMask mask;
		public float distance;

		public MaskDistancePair(OxygenMask mask, float distance)
		{
			this.mask = mask;
			this.distance = distance;
		}
	}

	void Start()
	{

		completed = false;
		attachOnHand = false;

		myAnimator = GetComponent<Animator>();
		myAnimator.enabled = true;
		myAnimator.SetInteger("IdleVariant", 0);
		myPerson = GetComponent<Person>();

		myOxygenMask = null;

		List<MaskDistancePair> maskDistanceList= new List<MaskDistancePair>();
		float d;
		foreach (OxygenMask mask in SimulationManager.simulationManagerInstance.oxygenMaskList)
		{
			d = Utils.FloorDistance(mask.transform.position, transform.position);
			// Only masks closer than 2 floor units are candidates.
			if (d < 2)
			{
				maskDistanceList.Add(new MaskDistancePair(mask, d));
			}
		} 
	
		MaskDistancePair[] sortedMaskList = maskDistanceList.OrderBy(o => o.distance).ToArray();	
		for (int i = 0; i < sortedMaskList.Length; i++) 
		{
			if (sortedMaskList[i].mask.free)
			{
				myOxygenMask = sortedMaskList[i].mask;
				// Clearing free here claims the mask, so another person running this behaviour
				// skips it.
				sortedMaskList[i].mask.free = false;
				break;
			}
		}

		if (myOxygenMask)
		{
			maskTransform = myOxygenMask.transform.Find("OxygenMask/Mask");
			
		}
		else
		{
			completed = true;
		}
		
		// Crew members complete at once; passengers still go on with setup even when no mask was
		// found.
		if (myPerson is CrewMember)
		{
			completed = true;
		}
		else
		{
			completeAfterMoving = false;			

			handMaskPlaceholder = Utility.RecursiveSearch(transform, "HandMaskPlaceholder");

			if (myPerson is UserPassenger)
			{
				myUserControls = GetComponent<UserControls>();
				if (myUserControls.enabled)
				{
					myUserControls.DisableInteraction(false);
				}
			}
		}
	
	}

	void Update () 
	{
		AnimatorStateInfo currentStateInfo = myAnimator.GetCurrentAnimatorStateInfo(0);


		if (currentStateInfo.IsName("TakeMask_PRE")) 
		{
			if (currentStateInfo.normalizedTime > 0.55f)
			{
				attachOnHand = true;
			}
		}
		else if (currentStateInfo.IsName("SlipMask_POST"))
		{
			attachOnHand = false;
			myPerson.oxygenMask = maskTransform;
		}
		else if (currentStateInfo.IsName("Tighten_POST"))
		{
			completeAfterMoving = true;
		}
		else if (!currentStateInfo.IsName("TakeMask_POST") && !currentStateInfo.IsName("SlipMask_PRE") && !currentStateInfo.IsName("Tighten_PRE") && !myAnimator.IsInTransition(0))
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
				if (!myPerson.isSeated)
				{
					// The person is asked to sit first; the wear trigger is only set once isSeated
					// is true.
					myAnimator.SetBool("Seated", true);
					return;
				}
				else 
				{
					myAnimator.SetTrigger("WearOxygenMask");
				}
			}	
		}
	}

	/// <summary>
	/// LateUpdate runs after the Animator poses the bones, so the mask follows the hand's final
	/// position for the frame.
	/// </summary>
	void LateUpdate()
	{
		if (attachOnHand)
		{
			maskTransform.position = handMaskPlaceholder.position;
			maskTransform.rotation = handMaskPlaceholder.rotation;
			// While held in the hand, the Top child gets a fixed local offset and a turn of -80
			// degrees.
			maskTransform.Find ("Top").localPosition = new Vector3(0.15f,0,0.15f);
			maskTransform.Find ("Top").localRotation = Quaternion.Euler(0, -80, 0);				
		}
			

	}

	public override void SafelyDestroy ()
	{
		// If interrupted, the person still receives the claimed mask transform, which is null when
		// no mask was found.
		myPerson.oxygenMask = maskTransform;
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
