/*
 * Plain data holder for a behavior's name, target and boolean condition.
 */
using UnityEngine;

public class UserBehavior
{
	public string target;
	public string name;
	public Schemas.BooleanConditionType booleanCondition;

	public UserBehavior()
	{
		
	}

}
