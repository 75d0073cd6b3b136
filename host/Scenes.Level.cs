using System;
using UnityEngine;

namespace EvacGameHost {
	public static partial class Scenes {
		/// <summary>A level scene, generated from its scenario and aircraft definition.</summary>
		private static void BuildLevel(string scene) {
		}
	}
}
