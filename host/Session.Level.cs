using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Schemas;
using UnityEngine;
using UnityEngine.UI;

namespace EvacGameHost {
	/// <summary>
	/// The player's part in a level: the behaviours the user's controls offer and the choice of one, where the user
	/// is, and what the player sees and hears, printed as it changes.
	/// </summary>
	public sealed partial class Session {
		/// <summary>The behaviours the user's controls offer now; none outside a level.</summary>
		private List<PersonBehaviorType> Offered() {
			UserControls controls = UnityEngine.Object.FindObjectOfType<UserControls>();
			return controls != null ? controls.GetOfferedBehaviors() : new List<PersonBehaviorType>();
		}

		/// <summary>Prints the user's position, heading (degrees, 0 towards the front, 90 to the right) and aisles.</summary>
		private void Where() {
			UserPassenger user = UnityEngine.Object.FindObjectOfType<UserPassenger>();
			if (user == null)
				return;
			Vector3 p = user.transform.position;
			print(string.Format(CultureInfo.InvariantCulture, "[host] user at ({0:0.0}, {1:0.0}, {2:0.0}) facing {3:0}, aisles: {4}", p.x, p.y, p.z, user.transform.eulerAngles.y,
				string.Join(", ", user.currentAisles.Select(a => a.aisleName.ToString()))));
		}

		/// <summary>Chooses the first offered behaviour of that name (and target), as its on-screen button does.</summary>
		public bool Choose(string name, string target = null) {
			var offered = Offered();
			int index = offered.FindIndex(b => b.Name == name && (target == null || b.Target == target));
			if (index < 0) {
				print("[host] not offered: " + name + (target == null ? string.Empty : " " + target));
				return false;
			}
			UnityEngine.Object.FindObjectOfType<UserControls>().SelectBehavior(index);
			return true;
		}

		private readonly Dictionary<Text, string> shownTexts = new Dictionary<Text, string>();
		private readonly Dictionary<AudioSource, AudioClip> heardClips = new Dictionary<AudioSource, AudioClip>();
		private bool screenDark;

		/// <summary>
		/// In a level, prints what the player sees and hears: each text that appears or changes (the subtitles, the
		/// tip after a fatal error), the screen fading to black and back, and each clip a source starts playing.
		/// </summary>
		private void WatchLevelScreen() {
			if (SimulationManager.simulationManagerInstance == null)
				return;
			foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>()) {
				string shown = text.enabled && text.color.a > 0f ? text.text ?? string.Empty : string.Empty;
				if (shownTexts.TryGetValue(text, out string before) ? before != shown : shown != string.Empty) {
					shownTexts[text] = shown;
					if (shown != string.Empty)
						print("[screen] " + text.name + ": " + shown.Replace("\n", " / "));
				}
			}
			foreach (AudioSource source in UnityEngine.Object.FindObjectsOfType<AudioSource>()) {
				AudioClip playing = source.isPlaying ? source.clip : null;
				if (heardClips.TryGetValue(source, out AudioClip before) ? before != playing : playing != null) {
					heardClips[source] = playing;
					if (playing != null)
						print("[sound] " + source.name + ": " + playing.name);
				}
			}
			if (FadeInOut.instance != null && FadeInOut.instance.GetComponent<Image>() is Image fade && (fade.color.a >= 1f) != screenDark) {
				screenDark = !screenDark;
				print(screenDark ? "[screen] black" : "[screen] fading in");
			}
		}
	}
}
