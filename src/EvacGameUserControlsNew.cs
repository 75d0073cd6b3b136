using System;
using UnityEngine;
using Schemas;

/// <summary>
/// The phone game's user controls: on top of looking around and choosing, the user walks while
/// standing free (the "Vertical" axis walks forward, the "Horizontal" axis turns the body), the
/// choices are shown only once the scenario turns showGUI on, and every choice is logged for the
/// session report.
/// </summary>
public class EvacGameUserControlsNew : UserControls {

	/// <summary>
	/// Whether the choice buttons are shown; the scenario turns it on when the user may act.
	/// </summary>
	public bool showGUI;

	/// <summary>
	/// Whether inflating the life vest is offered; a ditching scenario keeps it off until the user
	/// is at the exits, where inflating is safe.
	/// </summary>
	public bool mustShowInflate = true;

	/// <summary>
	/// The user's walking speed this frame, in units per second; 0 when standing still.
	/// </summary>
	public float currentSpeed;

	private MelmevelLocomotion locomotion;

	private const float walkSpeed = 1.5f;
	/// <summary>
	/// Walking speed when bent down or carrying luggage.
	/// </summary>
	private const float slowWalkSpeed = 0.6f;
	/// <summary>
	/// Degrees per second the body turns at full "Horizontal" axis.
	/// </summary>
	private const float turnSpeed = 90f;

	protected override void Awake() {
		base.Awake();
		locomotion = new MelmevelLocomotion(userAnimator);
		currentSpeed = 0f;
	}

	protected override void Update() {
		base.Update();
		if (Time.timeScale == 0f)
			return;
		if (interactionEnabled && CanWalk()) {
			Walk();
		} else if (currentSpeed != 0f) {
			StopMoving();
		}
	}

	protected override bool CanChoose() {
		return showGUI && base.CanChoose();
	}

	protected override bool IsOffered(PersonBehaviorType behavior) {
		return mustShowInflate || behavior.Name != "InflateLifeVest";
	}

	/// <summary>
	/// Logs the choice as a user action of the session.
	/// </summary>
	protected override void OnBehaviorSelected(PersonBehaviorType behavior) {
		base.OnBehaviorSelected(behavior);
		if (EvacGameLogger.loggerInstance != null) {
			EvacGameLogger.loggerInstance.AddLogEvent(new EvacGameActionLogEvent(DateTime.Now, transform.position, behavior.Name, behavior.Target));
		}
	}

	protected override void StopMoving() {
		if (currentSpeed != 0f) {
			currentSpeed = 0f;
			locomotion.Stop();
		}
	}

	/// <summary>
	/// The user walks only while standing free: not seated, not standing on a seat block, and with
	/// nothing but Idle running.
	/// </summary>
	private bool CanWalk() {
		if (userPassenger == null || userPassenger.passiveMode || userPassenger.isSeated)
			return false;
		if (userAnimator != null && userAnimator.GetBool("OnSeatBlock"))
			return false;
		return userPassenger.mainBehavior == null || userPassenger.mainBehavior.behaviorName == "Idle";
	}

	private void Walk() {
		float turn = Input.GetAxis("Horizontal");
		if (turn != 0f) {
			transform.Rotate(new Vector3(0f, turn * turnSpeed * Time.deltaTime, 0f));
		}

		float maxSpeed = (userPassenger.isBentDown || userPassenger.hasLuggage) ? slowWalkSpeed : walkSpeed;
		float previousSpeed = currentSpeed;
		// Forward only: turning round is how the user goes back.
		currentSpeed = Mathf.Clamp01(Input.GetAxis("Vertical")) * maxSpeed;
		if (currentSpeed > 0f) {
			Vector3 forward = transform.forward;
			forward.y = 0f;
			transform.position += forward.normalized * currentSpeed * Time.deltaTime;
		}
		if (currentSpeed > 0f || previousSpeed > 0f) {
			locomotion.Do(currentSpeed, 0f);
		}
	}
}
