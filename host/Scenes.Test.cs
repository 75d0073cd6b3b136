using System;
using UnityEngine;

namespace EvacGameHost {
	public static partial class Scenes {
		/// <summary>The knowledge test scene.</summary>
		private static void BuildTest() {
		}
	}
}
