/*
 * Drives the debriefing scenes through the Play harness. One test plays level 1 for real and
 * reaches the debriefing by evacuating. The others build a finished run's state directly with
 * Debrief and start the debriefing scene themselves. Each test walks the page sequence by tapping
 * named buttons and reading UI texts by hierarchy path: the error page (only when errors were
 * logged), the score page with or without a trophy, a rating panel shown once, then the menu, a
 * test scene or the replayed level. Times are shown as whole minutes, 分, zero-padded seconds and
 * 秒, and PlayerPrefs and the log output are checked for what the pages leave behind.
 */
using System;
using System.Reflection;
using EvacGameHost;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Fatal = EvacGameErrorManager.FatalErrorCause;
using NonFatal = EvacGameErrorManager.NonFatalErrorCause;

namespace EvacGame.Tests {
	public class DebriefingTests {
		/// <summary>
		/// The state a finished run leaves, then the debriefing: the logger (kept across scenes) of the level,
		/// scored after the seconds played with the given errors, and the level's error manager with its texts.
		/// </summary>
		private static void Debrief(Play play, int level, float seconds, Fatal[] fatal, NonFatal[] nonFatal) {
			// The error manager has to have its texts before the debriefing starts, because the
			// error page's descriptions match its messages, as the first test checks.
			EvacGameErrorManager errors = Scenes.Make("ErrorManager", null, true, typeof(EvacGameErrorManager)).GetComponent<EvacGameErrorManager>();
			try {
				// Start fills the error texts before it looks for the level's objects, which aren't here.
				typeof(EvacGameErrorManager).GetMethod("Start", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(errors, null);
			} catch (TargetInvocationException) {
			}
			// Each cause becomes one logged event, so a cause repeated in the arrays counts as a
			// repeated error: two TakenLuggage show as one x2 line.
			EvacGameLogger logger = Scenes.Make("Logger", null, true, typeof(EvacGameLogger)).GetComponent<EvacGameLogger>();
			logger.levelNum = level;
			logger.playSeconds = seconds;
			foreach (Fatal cause in fatal)
				logger.AddLogEvent(new EvacGameFatalErrorLogEvent(DateTime.Now, Vector3.zero, cause));
			foreach (NonFatal cause in nonFatal)
				logger.AddLogEvent(new EvacGameNonFatalErrorLogEventType(DateTime.Now, Vector3.zero, cause));
			// The log is saved before the debriefing scene starts, and the 1.5 s wait comes before
			// any caller reads the pages.
			logger.SaveLog(true);
			play.Session.Start("EG_Debriefing_Mobile");
			play.Session.Wait(1.5f);
		}

		/// <summary>Walks forward until the condition holds.</summary>
		private static void Walk(Play play, Func<bool> until) {
			// Vertical is held at 1 while Until polls the condition with 30 as its limit, and the
			// assert fails the test if the condition never holds.
			StandInPlayer.SetAxis("Vertical", 1f);
			Assert.True(play.Until(until, 30));
			StandInPlayer.SetAxis("Vertical", 0f);
		}

		private static string Text(string path) {
			// Find gives null for a path that isn't in the scene, so reading a page that isn't
			// shown throws rather than returning empty text.
			return GameObject.Find(path).GetComponent<Text>().text;
		}

		[Fact]
		public void RunWithAnErrorIsDebriefedErrorsFirstThenScoreAndReplayed() {
			using (var play = new Play()) {
				play.Session.Start("EG01_Overrun_777");
				// Belted and braced, then out by door 3L after taking the luggage from the shelf (a non-fatal error).
				foreach (string line in new[] { "wait 22", "do FastenSeatBelt", "wait 50", "do Brace", "wait 24", "do Unbrace", "wait 2", "do UnfastenSeatBelt", "wait 2", "do StandUp", "wait 2", "do StepOnAisle", "wait 2", "do TakeLuggage", "wait 3", "do DropLuggage", "wait 1", "hold Horizontal 1 0.92" })
					play.Session.Run(line);
				// The user passenger is read after the script so the walk conditions can check
				// which aisles it is in.
				UserPassenger user = SimulationManager.simulationManagerInstance.userPassenger;
				// Into the cross aisle of doors 3, past where it meets the aisle behind.
				Walk(play, () => user.currentAisles.Count == 1 && user.currentAisles[0].aisleName == Aisle.AisleName.Doors3);
				play.Session.Run("hold Horizontal -1 0.97");
				// After the new Horizontal hold, walking goes on until the controls offer
				// JumpAndSlide, which is then chosen at door 3L.
				Walk(play, () => UnityEngine.Object.FindObjectOfType<UserControls>().GetOfferedBehaviors().Exists(b => b.Name == "JumpAndSlide"));
				Assert.True(play.Session.Choose("JumpAndSlide", "3L"));
				play.Session.Wait(6f);
				// Walking on after the slide ends the level, and the scene name is polled until
				// the debriefing has loaded.
				Walk(play, () => play.Scene == "EG_Debriefing_Mobile");
				play.Session.Wait(1.5f);
				EvacGameLogger logger = EvacGameLogger.loggerInstance;
				string content = "Canvas/Debriefing/ErrorDebriefing/Base/Scroll/Viewport/Content/";
				// One TakenLuggage gives one newline-ended line in each column: its message, x1
				// and +5. The penalty time is those 5 seconds, shown as 0分05秒.
				Assert.Equal(EvacGameErrorManager.errorManagerInstance.GetNonFatalErrorMessage(NonFatal.TakenLuggage) + "\n", Text(content + "ErrorDescriptionText"));
				Assert.Equal("x1\n", Text(content + "ErrorMultiplierText"));
				Assert.Equal("+5\n", Text(content + "ErrorPenaltyText"));
				Assert.Equal("0分05秒", Text("Canvas/Debriefing/ErrorDebriefing/Base/PenaltyTime"));
				// The evacuation time truncates playSeconds to whole seconds, so it is checked
				// against the logger's own value and not a fixed one.
				Assert.Equal((int)logger.playSeconds / 60 + "分" + ((int)logger.playSeconds % 60).ToString("00") + "秒", Text("Canvas/Debriefing/ErrorDebriefing/Base/EvacuationTime"));
				// While the error page is up, the score page isn't there.
				Assert.Null(GameObject.Find("ScoreDebriefing"));

				Assert.True(play.Session.Tap("ForwardPressed"));
				Assert.Null(GameObject.Find("ErrorDebriefing"));
				// timeScore is split with integer division, and this format puts a space after 分,
				// unlike the error page.
				Assert.Equal(logger.timeScore / 60 + "分 " + (logger.timeScore % 60).ToString("00") + "秒", Text("Canvas/Debriefing/ScoreDebriefing/Base/TimeScore"));
				Assert.True(GameObject.Find("ScoreDebriefing").GetComponent<Animator>().GetBool("Trophy"));
				Assert.Equal("SilverMedal", GameObject.Find("Canvas/Debriefing/ScoreDebriefing/Base/Trophy").GetComponent<Image>().sprite.name);

				Assert.True(play.Session.Tap("Replay"));
				play.Session.Wait(1f);
				Assert.Equal("EG01_Overrun_777", play.Scene);
				// Replay loads the level anew. The old logger has been destroyed, so it converts
				// to false, and the new loggerInstance holds level 1.
				Assert.False(logger);
				Assert.Equal(1, EvacGameLogger.loggerInstance.levelNum);
			}
		}

		[Fact]
		public void ErrorPageListsFatalAndNonFatalErrorsThenTheScorePageWithoutTrophyThenTheMenu() {
			using (var play = new Play()) {
				// Worked example: the fatal error costs +15, the two TakenLuggage make one x2 line
				// of +10, and WrongDirection costs +5, a total of 30 s. 190.5 s played shows as
				// 3分10秒, and the score of 190 + 30 = 220 s shows as 3分 40秒.
				Debrief(play, 1, 190.5f, new[] { Fatal.NoSeatBeltLanding }, new[] { NonFatal.TakenLuggage, NonFatal.TakenLuggage, NonFatal.WrongDirection });
				string content = "Canvas/Debriefing/ErrorDebriefing/Base/Scroll/Viewport/Content/";
				Assert.Equal("x1\nx2\nx1\n", Text(content + "ErrorMultiplierText"));
				Assert.Equal("+15\n+10\n+5\n", Text(content + "ErrorPenaltyText"));
				Assert.Equal("0分30秒", Text("Canvas/Debriefing/ErrorDebriefing/Base/PenaltyTime"));
				Assert.Equal("3分10秒", Text("Canvas/Debriefing/ErrorDebriefing/Base/EvacuationTime"));
				Assert.True(play.Session.Tap("ForwardPressed"));
				Assert.Equal("3分 40秒", Text("Canvas/Debriefing/ScoreDebriefing/Base/TimeScore"));
				// Without a trophy the Trophy flag is false and the TrophyLabelNone object is
				// shown instead.
				Assert.False(GameObject.Find("ScoreDebriefing").GetComponent<Animator>().GetBool("Trophy"));
				Assert.NotNull(GameObject.Find("TrophyLabelNone"));
				Assert.True(play.Session.Tap("ForwardPressed"));
				play.Session.Wait(1.5f);
				Assert.Equal("EG_Menu_Mobile", play.Scene);
			}
		}

		[Fact]
		public void CleanRunShowsTheTrophyThenTheRatingPanelOnceAfterLevelTwo() {
			using (var play = new Play()) {
				// With no errors logged, the debriefing opens straight on the score page.
				Debrief(play, 2, 100f, new Fatal[0], new NonFatal[0]);
				Assert.Null(GameObject.Find("ErrorDebriefing"));
				Assert.True(GameObject.Find("ScoreDebriefing").GetComponent<Animator>().GetBool("Trophy"));
				Assert.Null(GameObject.Find("TrophyLabelNone"));
				Assert.True(play.Session.Tap("ForwardPressed"));
				Assert.Null(GameObject.Find("ScoreDebriefing"));
				// After the score page comes the rating panel, whose two buttons open links that
				// appear as OpenURL lines in the output.
				Assert.True(play.Session.Tap("OpenStore"));
				Assert.True(play.Session.Tap("SendFeedback"));
				Assert.Contains("[log] OpenURL https://play.google.com/store/apps/details?id=com.example.prepareforimpact", play.Output);
				Assert.Contains("[log] OpenURL mailto:feedback@studio.example?subject=Prepare%20for%20Impact%20-%20Feedback&body=", play.Output);
				Assert.True(play.Session.Tap("ForwardPressed"));
				// Leaving the panel stores RatingShown as 1, so the panel isn't offered again. The
				// next test sets it first so that the panel is skipped.
				Assert.Equal(1, PlayerPrefs.GetInt("RatingShown"));
				play.Session.Wait(1.5f);
				Assert.Equal("EG_Menu_Mobile", play.Scene);
				// Passed within the score page's 3 s, the time score is still sent, once.
				Assert.Single(play.Output, l => l == "[log] Social: ReportScore 100000 to leaderboard CgkIgsOIoowPEAIQEQ");
			}
		}

		[Theory]
		[InlineData(2, 0, "EG_Menu_Mobile")]
		[InlineData(4, 1, "EG_Test")]
		public void ForwardFromTheScorePageGoesToTheMenuOrTheSecondTest(int level, int firstTestCompleted, string scene) {
			using (var play = new Play()) {
				// With RatingShown already 1, one forward tap leaves the score page. Level 2 with
				// FirstTestCompleted 0 goes to the menu, and level 4 with FirstTestCompleted 1
				// goes to EG_Test.
				PlayerPrefs.SetInt("RatingShown", 1);
				PlayerPrefs.SetInt("FirstTestCompleted", firstTestCompleted);
				Debrief(play, level, 100f, new Fatal[0], new NonFatal[0]);
				Assert.True(play.Session.Tap("ForwardPressed"));
				play.Session.Wait(1.5f);
				Assert.Equal(scene, play.Scene);
			}
		}

		[Fact]
		public void ReplayAfterTheLastLevelsReloadsThem() {
			using (var play = new Play()) {
				Debrief(play, 6, 100f, new Fatal[0], new NonFatal[0]);
				// Which scene is asked for is what counts here: an empty scene stands for each.
				StandInPlayer.SceneBuilder = name => () => { };
				Assert.True(play.Session.Tap("Replay"));
				play.Session.Wait(1f);
				Assert.Equal("EG06_CabinSmoke", play.Scene);
			}
		}
	}
}
