using System;
using UnityEngine;
using UnityEngine.UI;

namespace EvacGameHost {
	public static partial class Scenes {
		/// <summary>
		/// The pause objects of a level scene, under its Canvas (made if absent): the pause button, and the pause
		/// menu with resume and exit, the sensitivity slider and its label, the axis toggles and the subtitle
		/// radio buttons.
		/// </summary>
		private static void BuildPause() {
			GameObject canvas = GameObject.Find("Canvas") ?? Make("Canvas");
			PausePanel panel = Make("PausePanel", canvas.transform, true, typeof(PausePanel)).GetComponent<PausePanel>();
			MakeButton("PauseButton", panel.transform, panel.PauseGame);
			Transform menu = Make("PauseMenu", panel.transform).transform;
			MakeButton("Resume", menu, panel.ResumeGame);
			MakeButton("Exit", menu, panel.ExitToMenu);

			Transform controls = Make("Controls", menu).transform;
			Slider slider = Make("Slider", controls, true, typeof(Slider)).GetComponent<Slider>();
			slider.onValueChanged.AddListener(value => panel.SetSensitivity());
			Make("Perc", controls, true, typeof(Text));
			MakeButton("Toggle_X", controls, panel.SetInvertHAxis).gameObject.AddComponent<Image>();
			MakeButton("Toggle_Y", controls, panel.SetInvertVAxis).gameObject.AddComponent<Image>();

			Transform subtitles = Make("Subtitles", menu).transform;
			MakeButton("Toggle_Enabled", subtitles, () => panel.SetSubtitles(1)).gameObject.AddComponent<Image>();
			MakeButton("Toggle_Disabled", subtitles, () => panel.SetSubtitles(0)).gameObject.AddComponent<Image>();
		}
	}
}
