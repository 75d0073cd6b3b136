/*
 * Drives two scene cameras: horizontal input turns the front-door camera, vertical input moves the
 * top camera, and a click in the inset corner swaps which camera fills the screen.
 */
using UnityEngine;

public class DoubleCameraManager : MonoBehaviour
{
	Camera frontDoorCamera;
	Camera topCamera;
	Camera currentMainCamera;
	Camera currentSecondaryCamera;
	public float rotationSensitivity = 30F;
	public float positionSensitivity = 10F;

	void Start ()
	{
		frontDoorCamera = GameObject.Find ("FrontDoorCamera").GetComponent<Camera>();
		topCamera = GameObject.Find ("TopCamera").GetComponent<Camera>();
		currentMainCamera = topCamera;
		currentSecondaryCamera = frontDoorCamera;
		SetCameraSizes ();
	}
	
	void Update ()
	{
		frontDoorCamera.transform.Rotate (0, Input.GetAxis ("Horizontal") * rotationSensitivity * Time.deltaTime, 0);
		// Vertical input moves the camera only toward the -10..10 z range's interior, while
		// Translate itself moves along local y.
		if (Input.GetAxis ("Vertical") > 0 && topCamera.transform.position.z < 10 || Input.GetAxis ("Vertical") < 0 && topCamera.transform.position.z > -10)
			topCamera.transform.Translate (0, Input.GetAxis ("Vertical") * positionSensitivity * Time.deltaTime, 0);

		if (Input.GetMouseButtonUp (0))
		{
			// The hit area matches the inset rect from SetCameraSizes; on 900x600 a release must
			// have x above 600 and y above 400.
			if (Input.mousePosition.x > 2f * Screen.width / 3f && Input.mousePosition.y > 2f * Screen.height / 3f)
			{
				Camera tmp = currentMainCamera;
				currentMainCamera = currentSecondaryCamera;
				currentSecondaryCamera = tmp;
				SetCameraSizes ();
			}
		}
	}

	void SetCameraSizes ()
	{
		currentMainCamera.pixelRect = new Rect (0, 0, Screen.width, Screen.height);
		currentMainCamera.depth = 0;
		currentSecondaryCamera.pixelRect = new Rect (2f * Screen.width / 3f, 2f * Screen.height / 3f, Screen.width / 3f, Screen.height / 3f);
		// Depth 1 renders the inset after the full-screen camera, keeping it on top.
		currentSecondaryCamera.depth = 1;
	}
}
