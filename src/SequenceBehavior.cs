using UnityEngine;

/// <summary>
/// Runs its steps one after another as sub-behaviors; skips steps whose condition is false and
/// completes after the last step.
/// </summary>
public class SequenceBehavior : MelmevelBehavior
{
	protected int currentStepNumber;
	private Schemas.SequenceBehaviorType xml;

	// Use this for initialization
	void Start()
	{
		completed = false;

        currentStepNumber = 0;
	}

	// Update is called once per frame
	void Update()
	{
		// A finished child is destroyed first so the check below can start the next step in the
		// same frame.
		if (subBehavior != null && subBehavior.completed)
		{
			subBehavior.SafelyDestroy();
		}
		
		// Steps start only after SetXML; while xml is null, the sequence never completes.
		if (subBehavior == null && xml != null)
		{
			if (currentStepNumber < xml.Step.Length)
			{
				Schemas.StepType nextStep = xml.Step[currentStepNumber];
				//if there is no boolean condition attached to this step, we assume it is always true by default
				if (nextStep.BooleanCondition == null || BooleanCondition.Evaluate(nextStep.BooleanCondition, GetComponent<Person>(), target))
				{
					string newTarget = nextStep.SubBehavior.Target;
					if(newTarget == "ParentTarget")
					{
						newTarget = target;
					}
					subBehavior = BehaviorManager.behaviorManagerInstance.AddMelmevelBehavior(this.gameObject, nextStep.SubBehavior.Name, newTarget, 
						nextStep.SubBehavior.BooleanCondition, nextStep.SubBehavior.HealthCondition);
					this.GetComponent<Person>().currentLeafBehavior = xml.Step[currentStepNumber].SubBehavior;

					// A repeatable step keeps the same index, so it restarts after every
					// completion and the sequence never moves past it.
					if (!nextStep.repeatable)
					{
						currentStepNumber++;
					}
				}
				else//if this step is false, we won't execute it at all
				{
					// A false condition skips the step for good; it is not checked again later.
					currentStepNumber++;
				}
			}
			else//if reach to the last step of the sequence, mark it as completed
			{
				completed = true;
			}
		}
	}

	public void SetXML(Schemas.SequenceBehaviorType xml)
	{
		this.xml = xml;
	}
}
