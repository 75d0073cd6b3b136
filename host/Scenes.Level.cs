using System;
using UnityEngine;

namespace EvacGameHost {
	public static partial class Scenes {
		/// <summary>A level scene, generated from its scenario and aircraft definition.</summary>
		private static void BuildLevel(string scene) {
		}

		/// <summary>The random scenario's and the editors' A320 scene.</summary>
		private static void BuildAirbusA320() {
		}
	}
}
