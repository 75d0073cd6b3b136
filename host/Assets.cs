using System;
using UnityEngine;

namespace EvacGameHost {
	/// <summary>
	/// The project's assets that Resources.Load asks for and that aren't text: the prefabs, built as blank
	/// placeholder objects with the project's scripts on them, and blank placeholder art.
	/// </summary>
	public static partial class Assets {
		public static UnityEngine.Object Build(string path, Type type) {
			return BuildStart(path, type) ?? BuildMenuAsset(path, type) ?? BuildLevelAsset(path, type) ?? BuildEditorAsset(path, type) ?? BuildArt(path, type);
		}

		/// <summary>The start's prefab.</summary>
		private static UnityEngine.Object BuildStart(string path, Type type) {
			switch (path) {
				case "DBManager":
					return Scenes.Make("DBManager", null, true, typeof(DBManager), typeof(DoOnMainThread));
			}
			return null;
		}

		/// <summary>Blank placeholder art: sounds.</summary>
		private static UnityEngine.Object BuildArt(string path, Type type) {
			if (path.StartsWith("Sounds/") && type.IsAssignableFrom(typeof(AudioClip)))
				return new AudioClip();
			return null;
		}
	}
}
