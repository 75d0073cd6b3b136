using System;
using UnityEngine;

namespace EvacGameHost {
	public static partial class Assets {
		/// <summary>The medals, one for each best score a level stores ("LVnBestScoreWings" and "Medal").</summary>
		private static readonly string[] medals = { "NoneMedal", "BronzeMedal", "SilverMedal", "GoldMedal" };

		/// <summary>The names of the built assets in a Resources folder: the medals.</summary>
		public static string[] Names(string folder) {
			return folder == "Medals" ? medals : new string[0];
		}

		/// <summary>
		/// The menu's prefabs and art: the random scenario generator the menu keeps across the load of its scene
		/// and the blank medals (the menu's other sprites are the stand-in's blank placeholders).
		/// </summary>
		private static UnityEngine.Object BuildMenuAsset(string path, Type type) {
			switch (path) {
				case "Prefabs/ElevgenRandom":
					return Scenes.Make("ElevgenRandom", null, true, typeof(ElevgenRandom));
			}
			return path.StartsWith("Medals/") && Array.IndexOf(medals, path.Substring(7)) >= 0 ? new Sprite() : null;
		}
	}
}
