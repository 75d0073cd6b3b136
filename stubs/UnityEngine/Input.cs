// Stand-in for the Unity engine API (Input, KeyCode): keys pressed by the host through StandInPlayer.PressKey;
// no touches, mouse or axes move on their own.
using System.Collections.Generic;

namespace UnityEngine {
	public enum KeyCode { None = 0, Escape = 27 }

	public static class Input {
		public static bool GetKeyDown(KeyCode key) {
			return StandInPlayer.keysDown.Contains(key);
		}
	}
}
