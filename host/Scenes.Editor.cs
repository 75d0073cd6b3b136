using System;
using UnityEngine;

namespace EvacGameHost {
	public static partial class Scenes {
		/// <summary>The level editor scene.</summary>
		private static void BuildLevelEditor() {
		}

		/// <summary>The scenario editor scene.</summary>
		private static void BuildElevgenUI() {
		}
	}
}
