using System;
using UnityEngine;

namespace EvacGameHost {
	public static partial class Assets {
		/// <summary>The menu's prefabs and art.</summary>
		private static UnityEngine.Object BuildMenuAsset(string path, Type type) {
			return null;
		}
	}
}
