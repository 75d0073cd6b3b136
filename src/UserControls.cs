using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Schemas;

/// <summary>
/// The user's first-person controls, on "MaleUser": looking around (the "Mouse X" / "Mouse Y" axes,
/// which a finger dragging on the phone screen also moves) turns the head, that is the camera
/// placeholder, and a UI button picks one of the behaviours the user passenger offers
/// (SelectBehavior). Nothing is read while the component is disabled (the simulation manager
/// enables it when the simulation starts), while the game is paused, or while interaction is
/// disabled by a running behaviour or a game over.
/// </summary>
public class UserControls : MonoBehaviour {

	/// <summary>
	/// Where the view is shown; on the Oculus Rift the headset turns the head, not the look axes.
	/// </summary>
	public MelmevelEnums.OutputDevice myOutputDevice;

	/// <summary>
	/// The user passenger on this object; the simulation manager adds it in its Start.
	/// </summary>
	protected UserPassenger userPassenger;

	protected Animator userAnimator;

	/// <summary>
	/// False between DisableInteraction and EnableInteraction.
	/// </summary>
	protected bool interactionEnabled = true;

	/// <summary>
	/// The camera placeholder under the neck bone; the user camera hangs from it.
	/// </summary>
	private Transform head;
	private Quaternion headRestRotation;

	/// <summary>
	/// Head turn relative to the body, in degrees: yaw positive to the right, pitch positive down.
	/// </summary>
	private float headYaw;
	private float headPitch;

	private float lookSensitivity;
	private bool invertVerticalAxis;
	private bool invertHorizontalAxis;

	/// <summary>
	/// The offered behaviours last logged, so the list is logged only when it changes.
	/// </summary>
	private string lastOfferedBehaviors = string.Empty;

	private const string headPath = "Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/Bip001 Neck/CameraPlaceHolder";
	/// <summary>
	/// Degrees turned per unit of look axis at the default 50% sensitivity.
	/// </summary>
	private const float lookSpeed = 3f;
	private const float maxHeadYaw = 120f;
	private const float maxHeadPitch = 70f;

	protected virtual void Awake() {
		userAnimator = GetComponent<Animator>();
		head = transform.Find(headPath);
		if (head != null)
			headRestRotation = head.localRotation;
		UpdateSensitivity();
	}

	protected virtual void Update() {
		// The pause menu stops the clock (timeScale 0); the view and the choices wait for it.
		if (Time.timeScale == 0f)
			return;
		if (userPassenger == null)
			userPassenger = GetComponent<UserPassenger>();

		if (interactionEnabled && myOutputDevice != MelmevelEnums.OutputDevice.OculusRift) {
			float horizontal = Input.GetAxis("Mouse X");
			float vertical = Input.GetAxis("Mouse Y");
			if (invertHorizontalAxis)
				horizontal = -horizontal;
			if (invertVerticalAxis)
				vertical = -vertical;
			// Moving up looks up, which is a negative pitch.
			headYaw = Mathf.Clamp(headYaw + horizontal * lookSpeed * lookSensitivity, -maxHeadYaw, maxHeadYaw);
			headPitch = Mathf.Clamp(headPitch - vertical * lookSpeed * lookSensitivity, -maxHeadPitch, maxHeadPitch);
		}

		LogOfferedBehaviors();
	}

	/// <summary>
	/// The head is turned after the animation has posed the neck, so the view follows the body and
	/// adds the user's look on top.
	/// </summary>
	protected virtual void LateUpdate() {
		ApplyHeadRotation();
	}

	/// <summary>
	/// Blocks the user's input (looking, walking and choosing) until EnableInteraction. With
	/// resetHead the head is also turned back straight ahead, so a scripted scene (a fall, a
	/// collapse) is seen the way the body moves.
	/// </summary>
	public void DisableInteraction(bool resetHead = false) {
		interactionEnabled = false;
		StopMoving();
		if (resetHead) {
			headYaw = 0f;
			headPitch = 0f;
			ApplyHeadRotation();
		}
	}

	public void EnableInteraction() {
		interactionEnabled = true;
	}

	/// <summary>
	/// Reads again the look sensitivity ("IntSensitivity", 0-100, 50 by default) and the axis
	/// inversions ("InvertVerticalAxis" / "InvertHorizontalAxis", "Yes" to invert) from the
	/// settings.
	/// </summary>
	public void UpdateSensitivity() {
		int sensitivity = PlayerPrefs.GetInt("IntSensitivity", 50);
		if (sensitivity < 0)
			sensitivity = 50;
		// 50% is the normal speed; 0% still turns a little.
		lookSensitivity = Mathf.Max(0.1f, sensitivity / 50f);
		invertVerticalAxis = PlayerPrefs.GetString("InvertVerticalAxis", "No").Equals("Yes");
		invertHorizontalAxis = PlayerPrefs.GetString("InvertHorizontalAxis", "No").Equals("Yes");
	}

	/// <summary>
	/// Turns the head to the given yaw, in degrees to the right of the body (e.g. to face a
	/// window at the start of a scenario).
	/// </summary>
	public void ForceHeadRotationToValue(float value) {
		headYaw = Mathf.Clamp(value, -maxHeadYaw, maxHeadYaw);
		ApplyHeadRotation();
	}

	/// <summary>
	/// Leaves the simulation for the menu: the run is logged as not completed (so the menu offers
	/// the same level again), the hurt looks are switched off and the random-scenario objects kept
	/// across scenes are dropped, as GameOverManager.ExitToMenu does.
	/// </summary>
	public void ReturnToMenu() {
		interactionEnabled = false;
		StopMoving();
		if (EvacGameLogger.loggerInstance != null) {
			EvacGameLogger.loggerInstance.SaveLog(false);
		}
		PassengerPersonalizationManager.globalEnableHurt = false;
		ElevgenUI elevgenUI = FindObjectOfType<ElevgenUI>();
		if (elevgenUI) {
			Destroy(elevgenUI.gameObject);
		}
		ElevgenRandom elevgenRandom = FindObjectOfType<ElevgenRandom>();
		if (elevgenRandom) {
			Destroy(elevgenRandom.gameObject);
		}
		SceneManager.LoadScene("EG_Menu_Mobile");
	}

	/// <summary>
	/// The behaviours the user can pick now: the user passenger's available ones, while the user
	/// has control, nothing but Idle is running and interaction is enabled; empty otherwise.
	/// </summary>
	public List<PersonBehaviorType> GetOfferedBehaviors() {
		List<PersonBehaviorType> offered = new List<PersonBehaviorType>();
		if (userPassenger == null)
			userPassenger = GetComponent<UserPassenger>();
		if (!CanChoose())
			return offered;
		foreach (PersonBehaviorType behavior in userPassenger.avaiableBehaviors) {
			if (IsOffered(behavior))
				offered.Add(behavior);
		}
		return offered;
	}

	/// <summary>
	/// Called by the choice buttons: starts the offered behaviour at this index (0 is the first of
	/// GetOfferedBehaviors); an index that is not offered now does nothing.
	/// </summary>
	public void SelectBehavior(int index) {
		List<PersonBehaviorType> offered = GetOfferedBehaviors();
		if (index < 0 || index >= offered.Count)
			return;
		PersonBehaviorType chosen = offered[index];
		StopMoving();
		OnBehaviorSelected(chosen);
		userPassenger.SetUserSelectedBehavior(chosen);
	}

	/// <summary>
	/// Whether the user may pick a behaviour now.
	/// </summary>
	protected virtual bool CanChoose() {
		if (!enabled || !interactionEnabled || Time.timeScale == 0f)
			return false;
		if (userPassenger == null || userPassenger.passiveMode || userPassenger.gameOver || userPassenger.avaiableBehaviors == null)
			return false;
		// The user passenger rebuilds its list only while nothing but Idle runs; otherwise the
		// list is left over from before.
		return userPassenger.mainBehavior == null || userPassenger.mainBehavior.behaviorName == "Idle";
	}

	/// <summary>
	/// Whether an available behaviour is shown to the user.
	/// </summary>
	protected virtual bool IsOffered(PersonBehaviorType behavior) {
		return true;
	}

	/// <summary>
	/// Called with the picked behaviour just before it starts.
	/// </summary>
	protected virtual void OnBehaviorSelected(PersonBehaviorType behavior) {
		Debug.Log("User chose " + Describe(behavior));
	}

	/// <summary>
	/// Ends any walking the controls are doing.
	/// </summary>
	protected virtual void StopMoving() {
	}

	private void ApplyHeadRotation() {
		if (head != null)
			head.localRotation = headRestRotation * Quaternion.Euler(headPitch, headYaw, 0f);
	}

	private void LogOfferedBehaviors() {
		List<PersonBehaviorType> offered = GetOfferedBehaviors();
		string description = string.Empty;
		for (int i = 0; i < offered.Count; i++) {
			description += (i > 0 ? ", " : string.Empty) + i + " " + Describe(offered[i]);
		}
		if (description != lastOfferedBehaviors) {
			lastOfferedBehaviors = description;
			if (description != string.Empty)
				Debug.Log("User can choose: " + description);
		}
	}

	private static string Describe(PersonBehaviorType behavior) {
		if (string.IsNullOrEmpty(behavior.Target))
			return behavior.Name;
		return behavior.Name + " (" + behavior.Target + ")";
	}
}
