using UnityEngine;

/// <summary>
/// Drives the locomotion parameters of a person's Animator: Speed (walking speed, units per
/// second), Direction (the signed angle still to turn, in degrees, positive to the right, which
/// the turn-on-spot states read) and AngularSpeed (the turning rate that covers Direction in the
/// response time, in degrees per second).
/// </summary>
public class MelmevelLocomotion {

	/// <summary>
	/// Seconds in which a turn of 'direction' degrees is meant to be made.
	/// </summary>
	private const float directionResponseTime = 0.2f;

	private Animator animator;

	public MelmevelLocomotion(Animator animator) {
		this.animator = animator;
	}

	/// <summary>
	/// Walks at 'speed' while turning by 'direction' degrees (0 is straight ahead); Do(0, 0) stands
	/// still and Do(0, angle) turns on the spot.
	/// </summary>
	public void Do(float speed, float direction) {
		if (animator == null)
			return;
		animator.SetFloat("Speed", speed);
		animator.SetFloat("AngularSpeed", direction / directionResponseTime);
		animator.SetFloat("Direction", direction);
	}

	/// <summary>
	/// Zeroes every locomotion parameter; callers cross-fade to Locomotion.Idle right after.
	/// </summary>
	public void Stop() {
		Do(0f, 0f);
	}
}
