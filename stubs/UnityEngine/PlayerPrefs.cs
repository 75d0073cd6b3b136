// Stand-in for the Unity engine API (PlayerPrefs): int, float and string preferences kept in memory and saved to
// the file PlayerPrefs.txt under Application.persistentDataPath; each change is reported to the host.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine {
	public static class PlayerPrefs {
		private static Dictionary<string, object> values;

		private static string FilePath {
			get { return Path.Combine(StandInPlayer.PersistentDataPath, "PlayerPrefs.txt"); }
		}

		private static Dictionary<string, object> Values {
			get {
				if (values == null)
					values = ReadFile();
				return values;
			}
		}

		/// <summary>Forgets the unsaved values; the saved file is read again on next use.</summary>
		internal static void Reload() {
			values = null;
		}

		private static Dictionary<string, object> ReadFile() {
			var read = new Dictionary<string, object>();
			if (!File.Exists(FilePath))
				return read;
			foreach (string line in File.ReadAllLines(FilePath)) {
				string[] parts = line.Split('\t');
				if (parts.Length != 3)
					continue;
				string key = Uri.UnescapeDataString(parts[1]), text = Uri.UnescapeDataString(parts[2]);
				switch (parts[0]) {
					case "i": read[key] = int.Parse(text, CultureInfo.InvariantCulture); break;
					case "f": read[key] = float.Parse(text, CultureInfo.InvariantCulture); break;
					default: read[key] = text; break;
				}
			}
			return read;
		}

		public static void Save() {
			Directory.CreateDirectory(StandInPlayer.PersistentDataPath);
			// Values are written as tab-separated lines holding a type letter (i, f or s), the
			// escaped key and the escaped value, which ReadFile parses back; Unity keeps them in
			// platform storage such as the registry or a plist instead.
			File.WriteAllLines(FilePath, Values.Select(pair =>
				(pair.Value is int ? "i" : pair.Value is float ? "f" : "s") + "\t" + Uri.EscapeDataString(pair.Key) + "\t"
				+ Uri.EscapeDataString(Convert.ToString(pair.Value, CultureInfo.InvariantCulture))));
		}

		private static void Set(string key, object value) {
			Values[key] = value;
			StandInPlayer.NotifyPref(key, value);
		}

		private static T Get<T>(string key, T defaultValue) {
			return Values.TryGetValue(key, out object value) && value is T typed ? typed : defaultValue;
		}

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value); }
		public static int GetInt(string key) { return Get(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
		public static float GetFloat(string key) { return Get(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
		public static string GetString(string key) { return Get(key, string.Empty); }
		public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
	}
}
