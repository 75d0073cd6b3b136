using System;
using UnityEngine;

namespace EvacGameHost {
	public static partial class Scenes {
		/// <summary>The debriefing scene.</summary>
		private static void BuildDebriefing() {
		}
	}
}
