using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace EvacGameHost {
	/// <summary>
	/// The scenes of the build, as the Unity player would load them: blank placeholder objects named as the
	/// scripts look them up, with the project's scripts on them and their inspector fields set. Scene files
	/// are not written; these builders stand for them.
	/// </summary>
	public static partial class Scenes {
		private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action> {
			{ "EvacGameStarterMobile", BuildStarter },
			{ "EG_Test", BuildTest },
			{ "EG_Menu_Mobile", BuildMenu },
			{ "EG_Debriefing_Mobile", BuildDebriefing },
			{ "EG00_Tutorial_A320", () => BuildLevel("EG00_Tutorial_A320") },
			{ "EG01_Overrun_777", () => BuildLevel("EG01_Overrun_777") },
			{ "EG02_UnplannedDitching_A320", () => BuildLevel("EG02_UnplannedDitching_A320") },
			{ "EG03_AFatalEncounter", () => BuildLevel("EG03_AFatalEncounter") },
			{ "EG04_Survivor", () => BuildLevel("EG04_Survivor") },
			{ "EG05_RejectedTakeOff", () => BuildLevel("EG05_RejectedTakeOff") },
			{ "EG06_CabinSmoke", () => BuildLevel("EG06_CabinSmoke") },
			{ "AirbusA320", BuildAirbusA320 },
			{ "LevelEditor", BuildLevelEditor },
			{ "ElevgenUI", BuildElevgenUI },
		};

		public static Action Find(string name) {
			return scenes.TryGetValue(name, out Action build) ? build : null;
		}

		/// <summary>A new object, optionally under a parent and inactive, with the given components.</summary>
		public static GameObject Make(string name, Transform parent = null, bool active = true, params Type[] components) {
			var go = new GameObject(name, components);
			if (parent != null)
				go.transform.SetParent(parent, false);
			if (!active)
				go.SetActive(false);
			return go;
		}

		/// <summary>A button under parent whose click calls the handler.</summary>
		public static Button MakeButton(string name, Transform parent, UnityAction handler) {
			Button button = Make(name, parent, true, typeof(Button)).GetComponent<Button>();
			button.onClick.AddListener(handler);
			return button;
		}

		/// <summary>The start scene: the starter with the main-thread dispatcher, the game services' sign-in, and the terms and ban panels.</summary>
		private static void BuildStarter() {
			GameObject starter = Make("EvacGameStarter", null, true, typeof(EvacGameStarterMobile), typeof(DoOnMainThread));
			Make("SocialWrapper", null, true, typeof(SocialWrapper));
			Transform gui = Make("StarterGUI").transform;
			Make("AmazonBan", gui, false);
			Transform terms = Make("Terms", gui).transform;
			MakeButton("AcceptButton", terms, starter.GetComponent<EvacGameStarterMobile>().AcceptTerms);
		}
	}
}
