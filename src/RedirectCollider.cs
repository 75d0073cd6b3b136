using UnityEngine;

public class RedirectCollider : MonoBehaviour
{
	/// <summary>
	/// True while a UserPassenger collider is inside this trigger; a second one leaving clears it
	/// even if another remains.
	/// </summary>
	public bool userIsIn;

	// Use this for initialization
	void Start()
	{
		this.userIsIn = false;
	}
	
	// Update is called once per frame
	void Update()
	{
	}
	
	private void OnTriggerEnter(Collider other)
	{
		if (other.GetComponent<UserPassenger>())
		{
			this.userIsIn = true;
		}
	}
	
	private void OnTriggerExit(Collider other)
	{
		if (other.GetComponent<UserPassenger>())
		{
			this.userIsIn = false;
		}
	}
}
