/*
 * Picks, once, the first choice whose condition holds for a Person and returns it as a new
 * UserBehavior built by BehaviorManager, with ParentTarget replaced by this behavior's target.
 */
using Schemas;

public class UserChoiceBehavior : UserBehavior
{
	private bool alreadyChosen = false;

	private Schemas.ChoiceBehaviorType xml;

	public UserChoiceBehavior()
	{

	}

	public void SetXML(Schemas.ChoiceBehaviorType xml)
	{
		this.xml = xml;
	}

	public UserBehavior GetSubBehavior(Person person)
	{
		// Only the first call evaluates; every later call returns null, even when the first call
		// found no true choice.
		if(alreadyChosen)
		{
			return null;
		}

		alreadyChosen = true;

		for(int i = 0; i < xml.Choice.Length; i++)
		{
            if (BooleanCondition.Evaluate(xml.Choice[i].BooleanCondition, person, target))
			{
				UserBehavior userBehavior = BehaviorManager.behaviorManagerInstance.InitializeUserBehavior(xml.Choice[i].SubBehavior);
				userBehavior.name = xml.Choice[i].SubBehavior.Name;
				userBehavior.target = xml.Choice[i].SubBehavior.Target;
				userBehavior.booleanCondition = xml.Choice[i].SubBehavior.BooleanCondition;

				if(xml.Choice[i].SubBehavior.Target == "ParentTarget")
				{
					userBehavior.target = target;
				}

				return userBehavior;
			}
		}

		return null;
	}
}
