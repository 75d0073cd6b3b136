using UnityEngine;

/// <summary>
/// Which parts of the aircraft broke in the crash. The scenario's manager sets the flags at start
/// and the plane animator moves the broken parts away once the simulation runs.
/// </summary>
public class DamageManager : MonoBehaviour {

	/// <summary>
	/// The manager of the scene, set in Awake.
	/// </summary>
	public static DamageManager instance;

	/// <summary>
	/// The nose section broke away.
	/// </summary>
	public bool head;

	/// <summary>
	/// The tail section broke away.
	/// </summary>
	public bool tail;

	/// <summary>
	/// The left wing broke.
	/// </summary>
	public bool leftWing;

	/// <summary>
	/// The right wing broke.
	/// </summary>
	public bool rightWing;

	void Awake () {
		instance = this;
	}

	/// <summary>
	/// True when any part is broken.
	/// </summary>
	public bool HaveDamages () {
		return head || tail || leftWing || rightWing;
	}
}
