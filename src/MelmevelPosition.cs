using UnityEngine;

/// <summary>
/// A position in the scene, given either by coordinates or by a placeholder object.
/// </summary>
public abstract class MelmevelPosition {

	/// <summary>
	/// The world coordinates of this position.
	/// </summary>
	public abstract Vector3 GetCoordinates();
}
