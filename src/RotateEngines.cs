using UnityEngine;

public class RotateEngines : MonoBehaviour {

	public float speed = 1;
	private Transform transform;
	private Quaternion startRotation;
	
	// Use this for initialization
	void Start () {
		this.transform = this.GetComponent<Transform>();
		this.startRotation = transform.localRotation;
	}
	
	// Update is called once per frame
	void Update () {
		// Angle comes from total elapsed time, not accumulation: speed 90 turns a quarter per
		// second.
		transform.localRotation = Quaternion.AngleAxis (-Time.time * this.speed, Vector3.up) * this.startRotation;
	}


}
