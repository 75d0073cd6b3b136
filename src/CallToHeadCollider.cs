/*
 * Latches wasTriggeredByUser to true when a collider carrying a UserPassenger component enters
 * this trigger.
 */
using UnityEngine;

public class CallToHeadCollider : MonoBehaviour
{
	public bool wasTriggeredByUser;
	
	void Start ()
	{
		wasTriggeredByUser = false;
	}
	
	void Update ()
	{
	}
	
	void OnTriggerEnter (Collider other)
	{
		if (other.GetComponent<UserPassenger> ()) {
			wasTriggeredByUser = true;
		}
	}
}
