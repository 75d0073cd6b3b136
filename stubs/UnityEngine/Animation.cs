// Stand-in for the Unity engine API (Animator, AnimatorStateInfo): nothing is animated. The only root motion is the
// locomotion's, handed to the OnAnimatorMove of the behaviours of an object whose Animator is enabled, each frame after
// Update: rootPosition is a frame's step forward at the "Speed" parameter (in m/s, as the code's own hand-moved walk);
// rootRotation is the transform's turned about up by a frame's turn at the "AngularSpeed" parameter (degrees per
// second), never past what is still to turn of the "Direction" parameter (degrees, positive to the right) since it was
// last set. The Animator keeps its parameters and one current state
// (layer 0 only), whose normalized time grows with game time at 1 s per state length. There is no controller, so
// states follow the plainest rule the code's own names give:
// - the entry state is "Idle"; Play and CrossFade make the named state current at once (no transitions, so
//   IsInTransition is always false), and it stays;
// - a trigger leads to the state named after it, played once: when its normalized time reaches 1 the Animator goes
//   back to the state it left (SetTrigger("JumpDown") plays "JumpDown", then the state before); such a state also
//   answers IsName for a name that contains the trigger's or that the trigger's contains
//   ("EGCheckDoorBlockedByCarts" plays a state that is "CheckDoorBlockedByCarts");
// - where the controller leads a trigger or a bool to a state not named after it, or one state on to another,
//   StandInPlayer.AnimatorStates gives it (filled by the host, as the controller asset): the trigger, or the bool
//   turning true, makes the state it names current; a state it names the next of goes there when its normalized
//   time reaches 1, and to "" back to the state the parameter left; other states stay. The bool turning false
//   while the state it led to is current goes back to the state it left.
// Other bools, integers and floats are kept and read back but change no state.
using System.Collections.Generic;

namespace UnityEngine {
	public enum AnimatorCullingMode { AlwaysAnimate = 0, CullUpdateTransforms = 1, CullCompletely = 2 }

	public enum AvatarIKGoal { LeftFoot = 0, RightFoot = 1, LeftHand = 2, RightHand = 3 }

	public class Animator : Behaviour {
		/// <summary>The length in seconds given to every state: there are no clips to measure.</summary>
		internal const float StateLength = 1f;

		private Dictionary<string, float> floats = new Dictionary<string, float>();
		private Dictionary<string, int> integers = new Dictionary<string, int>();
		private Dictionary<string, bool> bools = new Dictionary<string, bool>();
		private string stateName = "Idle";
		private float stateStartTime;
		/// <summary>The parameter that led to the current state, if any, the state it left, and whether it is a trigger's own state played once.</summary>
		private string stateParameter;
		private string returnState;
		private bool playsOnce;
		/// <summary>How far the person has turned since Direction was last set, and the frame's root rotation and the frame it was worked out in.</summary>
		private float turned;
		private Quaternion frameRotation;
		private int rotationFrame = -1;

		public AnimatorCullingMode cullingMode { get; set; }

		internal override void ResetEngineState(GameObject newOwner) {
			base.ResetEngineState(newOwner);
			floats = new Dictionary<string, float>(floats);
			integers = new Dictionary<string, int>(integers);
			bools = new Dictionary<string, bool>(bools);
		}

		/// <summary>The object's position moved one frame forward at the "Speed" parameter.</summary>
		public Vector3 rootPosition {
			get { return transform.position + transform.forward * GetFloat("Speed") * Time.deltaTime; }
		}

		/// <summary>
		/// The object's rotation turned by this frame's turn: AngularSpeed degrees per second, toward the side of Direction
		/// and never past what is still to turn of it. Worked out at the frame's first read, so every read in the frame
		/// gives the same rotation.
		/// </summary>
		public Quaternion rootRotation {
			get {
				if (rotationFrame != Time.frameCount) {
					float still = GetFloat("Direction") - turned;
					float turn = Mathf.Min(Mathf.Abs(GetFloat("AngularSpeed")) * Time.deltaTime, Mathf.Abs(still)) * (still < 0f ? -1f : 1f);
					turned += turn;
					frameRotation = Quaternion.AngleAxis(turn, Vector3.up) * transform.rotation;
					rotationFrame = Time.frameCount;
				}
				return frameRotation;
			}
		}

		/// <summary>A CRC-32 of the name, as a stable int.</summary>
		public static int StringToHash(string name) {
			uint crc = 0xFFFFFFFFu;
			foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name ?? string.Empty)) {
				crc ^= b;
				for (int i = 0; i < 8; i++)
					crc = (crc & 1u) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
			}
			return unchecked((int)~crc);
		}

		/// <summary>Setting Direction starts a new turn: all of it is still to turn.</summary>
		public void SetFloat(string name, float value) {
			floats[name] = value;
			if (name == "Direction")
				turned = 0f;
		}
		public void SetInteger(string name, int value) { integers[name] = value; }
		/// <summary>A bool set true leads to the state StandInPlayer.AnimatorStates gives for it, if any.</summary>
		public void SetBool(string name, bool value) {
			bool was = GetBool(name);
			bools[name] = value;
			if (value && !was && StandInPlayer.AnimatorStates.TryGetValue(name, out string state))
				Enter(state, name, false);
			else if (!value && was && stateParameter == name)
				Play(returnState);
		}
		public float GetFloat(string name) { return floats.TryGetValue(name, out float value) ? value : 0f; }
		public int GetInteger(string name) { return integers.TryGetValue(name, out int value) ? value : 0; }
		public bool GetBool(string name) { return bools.TryGetValue(name, out bool value) && value; }

		/// <summary>Plays the trigger's state once (or makes current the state StandInPlayer.AnimatorStates gives), unless it is current.</summary>
		public void SetTrigger(string name) {
			if (stateParameter == name)
				return;
			if (StandInPlayer.AnimatorStates.TryGetValue(name, out string state))
				Enter(state, name, false);
			else
				Enter(name, name, true);
		}

		/// <summary>Makes the state a parameter leads to current, remembering the state it left.</summary>
		private void Enter(string state, string parameter, bool once) {
			string left = playsOnce ? returnState : stateName;
			Play(state);
			stateParameter = parameter;
			returnState = left;
			playsOnce = once;
		}

		/// <summary>Makes the named state current, from its start.</summary>
		public void Play(string stateName) {
			this.stateName = stateName ?? string.Empty;
			stateStartTime = Time.time;
			stateParameter = returnState = null;
			playsOnce = false;
		}

		/// <summary>No blending: the state becomes current at once.</summary>
		public void CrossFade(string stateName, float transitionDuration) {
			Play(stateName);
		}

		public void ForceStateNormalizedTime(float normalizedTime) {
			stateStartTime = Time.time - normalizedTime * StateLength;
		}

		/// <summary>The current state, after moving on from each state that has run one length and has a next one.</summary>
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) {
			while (Time.time - stateStartTime >= StateLength) {
				string next = string.Empty;
				if (!playsOnce && (!StandInPlayer.AnimatorStates.TryGetValue(stateName, out next) || (next.Length == 0 && returnState == null)))
					break;
				float end = stateStartTime + StateLength;
				if (next.Length == 0)
					Play(returnState);
				else
					stateName = next;
				stateStartTime = end;
			}
			return new AnimatorStateInfo(stateName, (Time.time - stateStartTime) / StateLength, playsOnce ? stateParameter : null);
		}

		public bool IsInTransition(int layerIndex) {
			return false;
		}

		// Inverse kinematics and look-at: kept by nobody, there is no skeleton.
		public void SetLookAtWeight(float weight) { }
		public void SetLookAtPosition(Vector3 lookAtPosition) { }
		public void SetIKPositionWeight(AvatarIKGoal goal, float value) { }
		public void SetIKRotationWeight(AvatarIKGoal goal, float value) { }
		public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) { }
		public void SetIKRotation(AvatarIKGoal goal, Quaternion goalRotation) { }
	}

	public struct AnimatorStateInfo {
		private readonly string stateName;
		private readonly float time;
		private readonly string trigger;

		internal AnimatorStateInfo(string stateName, float normalizedTime, string trigger) {
			this.stateName = stateName;
			time = normalizedTime;
			this.trigger = trigger;
		}

		/// <summary>Game time since the state was played, in state lengths.</summary>
		public float normalizedTime {
			get { return time; }
		}

		public float length {
			get { return Animator.StateLength; }
		}

		/// <summary>
		/// True when the name is the state's, with or without its layer and sub-state machine prefix
		/// ("Idle", "Locomotion.Idle" and "Base Layer.Locomotion.Idle" all name the played state "Locomotion.Idle"),
		/// or, for a trigger's state, when its last part contains the trigger's name or is contained in it.
		/// </summary>
		public bool IsName(string name) {
			if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(stateName))
				return false;
			if (name == stateName || stateName.EndsWith("." + name) || name.EndsWith("." + stateName))
				return true;
			string last = name.Substring(name.LastIndexOf('.') + 1);
			return last.Length > 0 && trigger != null && (last.Contains(trigger) || trigger.Contains(last));
		}
	}
}
