using System;
using UnityEngine;

namespace EvacGameHost {
	public static partial class Scenes {
		/// <summary>The pause objects of a level scene, under its Canvas.</summary>
		private static void BuildPause() {
		}
	}
}
