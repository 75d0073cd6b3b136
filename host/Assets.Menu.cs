using System;
using UnityEngine;

namespace EvacGameHost {
	public static partial class Assets {
		/// <summary>
		/// The menu's prefabs and art: the random scenario generator the menu keeps across the load of its scene
		/// (the menu's sprites are the stand-in's blank placeholders).
		/// </summary>
		private static UnityEngine.Object BuildMenuAsset(string path, Type type) {
			switch (path) {
				case "Prefabs/ElevgenRandom":
					return Scenes.Make("ElevgenRandom", null, true, typeof(ElevgenRandom));
			}
			return null;
		}
	}
}
