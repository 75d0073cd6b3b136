/*
 * While it has no sub-behavior, evaluates its choices in order against the Person and its target,
 * and attaches through BehaviorManager the sub-behavior of the first choice that holds. It marks
 * itself completed when no choice holds or when the attached sub-behavior completes.
 */
using UnityEngine;

public class ChoiceBehavior : MelmevelBehavior
{
	private Schemas.ChoiceBehaviorType choiceBehaviorType;

	// Use this for initialization
	void Start () 
	{
		completed = false;

		CustomStart();
	}

    // Update is called once per frame
    void Update ()
    {
		if(subBehavior == null)
        {
			for(int i = 0; i < choiceBehaviorType.Choice.Length; i++)
			{
				if(BooleanCondition.Evaluate(choiceBehaviorType.Choice[i].BooleanCondition, GetComponent<Person>(), target))
				{	

					string newTarget = choiceBehaviorType.Choice[i].SubBehavior.Target;
					// "ParentTarget" makes the sub-behavior act on this choice's own target.
					if(newTarget == "ParentTarget")
					{
						newTarget = target;
					}
					subBehavior = BehaviorManager.behaviorManagerInstance.AddMelmevelBehavior(this.gameObject, choiceBehaviorType.Choice[i].SubBehavior.Name, newTarget, 
						choiceBehaviorType.Choice[i].SubBehavior.BooleanCondition, choiceBehaviorType.Choice[i].SubBehavior.HealthCondition);
					this.GetComponent<Person>().currentLeafBehavior = choiceBehaviorType.Choice[i].SubBehavior;

					// Only the first true choice is attached; later choices are not evaluated.
					return;
				}
			}

			if(subBehavior == null)
			{
				completed = true;
			}		
		}
		else
		{
			if (subBehavior.completed)
			{
				subBehavior.SafelyDestroy();
				completed = true;
			}
					
		}
	}

	protected virtual void CustomStart()
	{

	}

	protected virtual void CustomChoice()
	{

	}

	public void SetXML(Schemas.ChoiceBehaviorType choiceBehaviorType)
	{
		this.choiceBehaviorType = choiceBehaviorType;
	}
}
