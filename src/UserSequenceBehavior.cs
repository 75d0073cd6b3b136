/*
 * Steps through a schema sequence. Each call returns a new sub-behavior for the first step, from
 * currentStepNumber on, whose condition is absent or true, or returns null once the steps run out.
 * SetXML must be called first.
 */
using UnityEngine;

public class UserSequenceBehavior : UserBehavior {
	private Schemas.SequenceBehaviorType sequenceBehaviorType;
	public int currentStepNumber = 0;
	public UserBehavior GetCurrentSubBehavior(Person person) {
		if (currentStepNumber == sequenceBehaviorType.Step.Length) {
			return null;
		} 
		Schemas.StepType currentStep = sequenceBehaviorType.Step [currentStepNumber];

		// Steps whose condition is false are skipped for good, because the index only moves
		// forward.
		while (currentStep.BooleanCondition != null && !BooleanCondition.Evaluate(currentStep.BooleanCondition, person, target)) {
			currentStepNumber++;
			if (currentStepNumber == sequenceBehaviorType.Step.Length) {
				return null;
			}
			currentStep = sequenceBehaviorType.Step [currentStepNumber];
		}

		UserBehavior res = BehaviorManager.behaviorManagerInstance.InitializeUserBehavior(currentStep.SubBehavior);
		res.name = currentStep.SubBehavior.Name;
		res.target = currentStep.SubBehavior.Target;
		// The special target "ParentTarget" makes the sub-behavior inherit this sequence's target.
		if (currentStep.SubBehavior.Target == "ParentTarget")
			res.target = this.target;
		// A repeatable step keeps the index where it is, so the same step is offered again on the
		// next call if its condition still holds.
		if (!currentStep.repeatable) {
			currentStepNumber++;
		}
		return res; // Avoid repeating the same subbehavior over and over again
	}

	public void SetXML(Schemas.SequenceBehaviorType sequenceBehaviorType) {
		this.sequenceBehaviorType = sequenceBehaviorType;
	}

}
