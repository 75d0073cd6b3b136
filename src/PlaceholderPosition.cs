/*
 * Wraps one scene GameObject, passed in or looked up by name once at construction. It exposes that
 * object's world position as the MelmevelPosition coordinates, along with its rotation and
 * transform.
 */
using UnityEngine;
using UnityEngine.UI;

using Schemas;

public class PlaceholderPosition : MelmevelPosition {

	private GameObject placeholderGameObject;

	public PlaceholderPosition(GameObject placeholderGameObject) {
		this.placeholderGameObject = placeholderGameObject;
	}

	public PlaceholderPosition(string placeholderName)
	{
		// The name is resolved only here, so objects created or renamed later are never picked up.
		this.placeholderGameObject = GameObject.Find (placeholderName);
	}

	public PlaceholderPosition (Schemas.PlaceholderPositionType placeholderPositionType) 
	{
		this.placeholderGameObject = GameObject.Find (placeholderPositionType.PlaceholderName);
	}

	public override Vector3 GetCoordinates()
	{
		return this.placeholderGameObject.transform.position;
	}

	public Quaternion GetRotation() {
		return this.placeholderGameObject.transform.rotation;
	}

	public Transform GetTransform() {
		return this.placeholderGameObject.transform;
	}
}
