/*
 * Builds the debriefing scene's object tree under one canvas and wires each button's press to a
 * method of the single EvacGameDebriefingMobile on the root, so the pages and the rating panel all
 * drive the same component.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace EvacGameHost {
	public static partial class Scenes {
		/// <summary>
		/// The debriefing scene: the error page (penalty and evacuation times, the error list), the score page
		/// (trophy, time score, its animator), the rating panel, each with its buttons, and the scene's fade.
		/// </summary>
		private static void BuildDebriefing() {
			GameObject canvas = Make("Canvas");
			// Fetched once, so every button handler and scoreAnimator below bind to this one
			// instance.
			GameObject root = Make("Debriefing", canvas.transform, true, typeof(EvacGameDebriefingMobile), typeof(AudioSource));
			EvacGameDebriefingMobile debriefing = root.GetComponent<EvacGameDebriefingMobile>();

			// The inner Make runs first, giving ErrorDebriefing under the root and Base under
			// that.
			Transform errorBase = Make("Base", Make("ErrorDebriefing", root.transform).transform).transform;
			Make("PenaltyTime", errorBase, true, typeof(Text));
			Make("EvacuationTime", errorBase, true, typeof(Text));
			// Scroll, Viewport and Content nest in that order; the three text columns go under
			// Content.
			Transform content = Make("Content", Make("Viewport", Make("Scroll", errorBase).transform).transform, true, typeof(RectTransform)).transform;
			foreach (string column in new[] { "ErrorDescriptionText", "ErrorMultiplierText", "ErrorPenaltyText" })
				Make(column, content, true, typeof(Text));
			MakeButton("Forward", errorBase, debriefing.ForwardPressed);
			MakeButton("Replay", errorBase, debriefing.Replay);

			GameObject score = Make("ScoreDebriefing", root.transform, true, typeof(Animator));
			// The animator sits on ScoreDebriefing itself, one level above the page's Base.
			debriefing.scoreAnimator = score.GetComponent<Animator>();
			Transform scoreBase = Make("Base", score.transform).transform;
			Make("Trophy", scoreBase, true, typeof(Image));
			Make("TrophyLabelNone", scoreBase, true, typeof(Text));
			Make("TimeScore", scoreBase, true, typeof(Text));
			MakeButton("Forward", scoreBase, debriefing.ForwardPressed);
			MakeButton("Replay", scoreBase, debriefing.Replay);

			Transform rating = Make("Rating", root.transform).transform;
			MakeButton("Rate", rating, debriefing.OpenStore);
			MakeButton("Feedback", rating, debriefing.SendFeedback);
			MakeButton("Forward", rating, debriefing.ForwardPressed);

			// The fade hangs from the canvas beside the debriefing root, not inside it.
			Make("Fade", canvas.transform, true, typeof(Image), typeof(FadeInOut));
		}
	}
}
