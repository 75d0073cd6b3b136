using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace EvacGameHost {
	public static partial class Scenes {
		/// <summary>The answer boxes of questions 1 to 12, as EGKnowledgeTestManager sizes its answers.</summary>
		private static readonly int[] testAnswerBoxes = { 5, 4, 5, 6, 6, 6, 5, 5, 5, 5, 5, 5 };

		/// <summary>
		/// The knowledge test scene: under TestGUI the first and second test proposals, Question_1..12 with their
		/// answer boxes (Answer_A, ...; each calls ChangeAnswer with question * 10 + box) and Next, Results, and the
		/// BlockNext and Request_Exit panels; the event system that keeps the box last clicked.
		/// </summary>
		private static void BuildTest() {
			Make("EventSystem", null, true, typeof(EventSystem));
			Transform gui = Make("TestGUI", null, true, typeof(RectTransform), typeof(EGKnowledgeTestManager)).transform;
			var test = gui.GetComponent<EGKnowledgeTestManager>();
			MobileMenu results = MakeMobileMenuPanel("Results", gui);
			Make("ResultText", Make("Base", results.transform, true, typeof(RectTransform)).transform, true, typeof(Text));
			MakeButton("ContinueButton", results.transform, test.QuitTest);
			MobileMenu next = results;
			for (int q = testAnswerBoxes.Length; q >= 1; q--) {
				MobileMenu question = MakeMobileMenuPanel("Question_" + q, gui);
				for (int box = 0; box < testAnswerBoxes[q - 1]; box++) {
					int id = (q - 1) * 10 + box;
					MakeButton("Answer_" + (char)('A' + box), question.transform, () => test.ChangeAnswer(id)).gameObject.AddComponent<Image>();
				}
				MobileMenu following = next;
				MakeButton("NextButton", question.transform, () => test.ShowMenu(following));
				next = question;
			}
			MobileMenu first = next;
			test.requestFirst = MakeMobileMenuPanel("Request_First", gui);
			test.requestSecond = MakeMobileMenuPanel("Request_Second", gui);
			foreach (MobileMenu request in new[] { test.requestFirst, test.requestSecond }) {
				MakeButton("StartButton", request.transform, () => test.ShowMenu(first));
				MakeButton("SkipButton", request.transform, test.QuitTest);
			}
			Make("Text", Make("BlockNext", gui, true, typeof(RectTransform)).transform, true, typeof(Text));
			Transform requestExit = Make("Request_Exit", gui, true, typeof(RectTransform)).transform;
			MakeButton("YesButton", requestExit, test.QuitTest);
			MakeButton("NoButton", requestExit, test.ResumeTest);
		}

		/// <summary>A closed menu panel (MobileMenu with its CanvasGroup) under parent.</summary>
		private static MobileMenu MakeMobileMenuPanel(string name, Transform parent) {
			return Make(name, parent, false, typeof(RectTransform), typeof(CanvasGroup), typeof(MobileMenu)).GetComponent<MobileMenu>();
		}
	}
}
