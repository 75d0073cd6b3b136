using System;
using UnityEngine;

namespace EvacGameHost {
	public static partial class Assets {
		/// <summary>The levels' prefabs and art.</summary>
		private static UnityEngine.Object BuildLevelAsset(string path, Type type) {
			return null;
		}
	}
}
