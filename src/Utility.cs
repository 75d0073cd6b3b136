using UnityEngine;

/// <summary>
/// Shared helpers: hierarchy search, prefab instantiation, colours, timers and the Fader.
/// </summary>
public static class Utility {
	public static Color black = new Color(0f, 0f, 0f, 1f);

	/// <summary>
	/// Depth-first search of root and its descendants for the first object with the given name;
	/// null if there is none.
	/// </summary>
	public static Transform RecursiveSearch(Transform root, string name) {
		if (root.name == name)
			return root;
		foreach (Transform child in root) {
			Transform found = RecursiveSearch(child, name);
			if (found != null)
				return found;
		}
		return null;
	}

	/// <summary>
	/// Instantiates the prefab at the given Resources path.
	/// </summary>
	public static GameObject Instantiate(string resourcePath) {
		return (GameObject)Object.Instantiate(Resources.Load(resourcePath));
	}

	/// <summary>
	/// Reads a colour written as six hex digits, "rrggbb".
	/// </summary>
	public static Color HexToColor(string hex) {
		byte r = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
		byte g = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
		byte b = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
		return new Color(r / 255f, g / 255f, b / 255f, 1f);
	}

	/// <summary>
	/// A sine of the given period that swings between min and max.
	/// </summary>
	public static float SinTimer(float time, float period, float min, float max) {
		return min + (max - min) * (Mathf.Sin(time * 2f * Mathf.PI / period) + 1f) * 0.5f;
	}

	/// <summary>
	/// The supported language that matches the device's language; English for every language but
	/// Italian.
	/// </summary>
	public static MelmevelEnums.MelmevelSupportedLanguages GetApplicationSystemLanguage() {
		if (Application.systemLanguage == SystemLanguage.Italian)
			return MelmevelEnums.MelmevelSupportedLanguages.Italiano;
		return MelmevelEnums.MelmevelSupportedLanguages.English;
	}

	/// <summary>
	/// A value between 0 and 1 that fades up or down in game time. A full fade takes fadeTime
	/// seconds at speed 1; the value holds still until a fade starts.
	/// </summary>
	public class Fader {
		public enum Directions { up, down }

		private float fadeTime;
		private float startValue;
		private float startTime;
		private float speed;
		private Directions direction;

		public Fader(float fadeTime) : this(0f, Directions.down, fadeTime) {
		}

		public Fader(float start, Directions direction, float fadeTime) {
			this.fadeTime = fadeTime;
			this.direction = direction;
			startValue = Mathf.Clamp01(start);
			speed = 0f;
		}

		/// <summary>
		/// Sets the value and stops any fade.
		/// </summary>
		public void Reset(float value) {
			startValue = Mathf.Clamp01(value);
			speed = 0f;
		}

		/// <summary>
		/// Fades from the current value towards 1; speed 1 covers the full range in fadeTime.
		/// </summary>
		public void StartFadeUp(float speed) {
			StartFade(Directions.up, speed);
		}

		/// <summary>
		/// Fades from the current value towards 0.
		/// </summary>
		public void StartFadeDown(float speed) {
			StartFade(Directions.down, speed);
		}

		private void StartFade(Directions direction, float speed) {
			startValue = GetValue();
			startTime = Time.time;
			this.direction = direction;
			this.speed = speed;
		}

		public float GetValue() {
			if (speed <= 0f)
				return startValue;
			float change = fadeTime > 0f ? speed * (Time.time - startTime) / fadeTime : 1f;
			return Mathf.Clamp01(direction == Directions.up ? startValue + change : startValue - change);
		}

		/// <summary>
		/// The value eased with a cosine, so fades start and end smoothly.
		/// </summary>
		public float GetCosValue() {
			return (1f - Mathf.Cos(GetValue() * Mathf.PI)) * 0.5f;
		}

		public bool IsFading {
			get {
				float value = GetValue();
				return speed > 0f && (direction == Directions.up ? value < 1f : value > 0f);
			}
		}
	}
}
