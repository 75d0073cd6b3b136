using UnityEngine;
using System.Collections;
using Schemas;
using System.Collections.Generic;

public class FireSource : MonoBehaviour {

	/** A queue containing new fire events to elaborate. */
	public Queue<FireEventType> fireEventQueue;

	/** The current fire event being elaborated. */
	public FireEventType currentFireEvent;

	public Vector3 size;

	private void Awake()
	{
	}
	
	private void Update()
	{
		// size is copied to the scale every frame, so any change to size shows up on the next
		// frame.
		transform.localScale = size;
	}

	/// <summary>
	/// A person the flames reach is in flames (Person.insideFlames), and no longer once out of them.
	/// </summary>
	private void OnTriggerStay(Collider other)
	{
		Person person = other.GetComponent<Person>();
		if (person)
			person.insideFlames = true;
	}

	private void OnTriggerExit(Collider other)
	{
		Person person = other.GetComponent<Person>();
		if (person)
			person.insideFlames = false;
	}
}
