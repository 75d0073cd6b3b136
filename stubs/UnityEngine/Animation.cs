// Stand-in for the Unity engine API (Animator, AnimatorStateInfo): nothing is animated. The Animator keeps its
// parameters and the state last played (Play/CrossFade), whose normalized time grows with game time since then;
// there is no controller, so parameters never change the state by themselves and there are no transitions.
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
		private string stateName = string.Empty;
		private float stateStartTime;

		public AnimatorCullingMode cullingMode { get; set; }

		internal override void ResetEngineState(GameObject newOwner) {
			base.ResetEngineState(newOwner);
			floats = new Dictionary<string, float>(floats);
			integers = new Dictionary<string, int>(integers);
			bools = new Dictionary<string, bool>(bools);
		}

		/// <summary>No root motion: the object's own position.</summary>
		public Vector3 rootPosition {
			get { return transform.position; }
		}

		/// <summary>No root motion: the object's own rotation.</summary>
		public Quaternion rootRotation {
			get { return transform.rotation; }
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

		public void SetFloat(string name, float value) { floats[name] = value; }
		public void SetInteger(string name, int value) { integers[name] = value; }
		public void SetBool(string name, bool value) { bools[name] = value; }
		public int GetInteger(string name) { return integers.TryGetValue(name, out int value) ? value : 0; }
		public bool GetBool(string name) { return bools.TryGetValue(name, out bool value) && value; }

		/// <summary>A trigger is a bool parameter that nothing consumes here.</summary>
		public void SetTrigger(string name) { bools[name] = true; }

		/// <summary>Makes the named state current, from its start.</summary>
		public void Play(string stateName) {
			this.stateName = stateName ?? string.Empty;
			stateStartTime = Time.time;
		}

		/// <summary>No blending: the state becomes current at once.</summary>
		public void CrossFade(string stateName, float transitionDuration) {
			Play(stateName);
		}

		public void ForceStateNormalizedTime(float normalizedTime) {
			stateStartTime = Time.time - normalizedTime * StateLength;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) {
			return new AnimatorStateInfo(stateName, (Time.time - stateStartTime) / StateLength);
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

		internal AnimatorStateInfo(string stateName, float normalizedTime) {
			this.stateName = stateName;
			time = normalizedTime;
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
		/// ("Idle", "Locomotion.Idle" and "Base Layer.Locomotion.Idle" all name the played state "Locomotion.Idle").
		/// </summary>
		public bool IsName(string name) {
			if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(stateName))
				return false;
			return name == stateName || stateName.EndsWith("." + name) || name.EndsWith("." + stateName);
		}
	}
}
