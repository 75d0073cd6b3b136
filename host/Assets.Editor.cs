using System;
using UnityEngine;

namespace EvacGameHost {
	public static partial class Assets {
		/// <summary>The random scenario's and the editors' prefabs and art.</summary>
		private static UnityEngine.Object BuildEditorAsset(string path, Type type) {
			switch (path) {
				case "Prefabs/ElevgenEditorScenario":
					return Scenes.Make("ElevgenEditorScenario", null, true, typeof(ElevgenEditorScenario));
			}
			return null;
		}
	}
}
