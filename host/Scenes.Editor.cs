using System;
using UnityEngine;

namespace EvacGameHost {
	public static partial class Scenes {
		/// <summary>The random scenario's and the editors' A320 scene.</summary>
		private static void BuildAirbusA320() {
		}

		/// <summary>The level editor scene.</summary>
		private static void BuildLevelEditor() {
		}

		/// <summary>The scenario editor scene.</summary>
		private static void BuildElevgenUI() {
		}
	}
}
