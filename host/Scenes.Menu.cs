using System;
using UnityEngine;

namespace EvacGameHost {
	public static partial class Scenes {
		/// <summary>The menu scene.</summary>
		private static void BuildMenu() {
		}
	}
}
