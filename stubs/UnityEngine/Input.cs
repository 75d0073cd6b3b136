// Stand-in for the Unity engine API (Input, KeyCode, Touch, Cursor): keys pressed by the host through
// StandInPlayer.PressKey, axes it sets through StandInPlayer.SetAxis and fingers through StandInPlayer.SetTouches;
// the mouse follows the first finger, as on a phone; no touches or axes move on their own.
using System.Collections.Generic;

namespace UnityEngine {
	public enum KeyCode { None = 0, Escape = 27 }

	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public struct Touch {
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input {
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		internal static Touch[] fingers = new Touch[0];

		public static bool GetKeyDown(KeyCode key) {
			return StandInPlayer.keysDown.Contains(key);
		}

		/// <summary>The value the host set for the axis, else 0.</summary>
		public static float GetAxis(string axisName) {
			return axes.TryGetValue(axisName, out float value) ? value : 0f;
		}

		/// <summary>As on a phone, the first finger is mouse button 0: released in the frame the finger lifts.</summary>
		public static bool GetMouseButtonUp(int button) {
			return button == 0 && fingers.Length > 0 && (fingers[0].phase == TouchPhase.Ended || fingers[0].phase == TouchPhase.Canceled);
		}

		/// <summary>The first finger's position, kept where it last was once lifted.</summary>
		public static Vector3 mousePosition {
			get {
				if (fingers.Length > 0)
					lastMouse = fingers[0].position;
				return lastMouse;
			}
		}

		internal static Vector3 lastMouse;

		/// <summary>The fingers the host has on the screen this frame.</summary>
		public static int touchCount {
			get { return fingers.Length; }
		}

		public static Touch[] touches {
			get { return (Touch[])fingers.Clone(); }
		}
	}

	public enum CursorLockMode { None = 0, Locked = 1, Confined = 2 }

	/// <summary>No pointer is shown: the settings are kept.</summary>
	public static class Cursor {
		public static bool visible { get; set; } = true;
		public static CursorLockMode lockState { get; set; }
	}
}
