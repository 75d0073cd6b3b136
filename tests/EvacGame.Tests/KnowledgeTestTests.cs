using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace EvacGame.Tests {
	public class KnowledgeTestTests {
		/// <summary>The boxes to tick for a right answer to each question, as the test's key has them.</summary>
		private static readonly string[] rightAnswers = { "BCD", "B", "D", "C", "CD", "E", "BC", "E", "D", "B", "CD", "AC" };

		/// <summary>
		/// A first launch past the terms into the test, with the DBManager that stores the record.
		/// </summary>
		private static Play FirstLaunch() {
			var play = new Play();
			play.Session.Start("EvacGameStarterMobile");
			play.Session.Wait(1f);
			play.Session.Tap("AcceptTerms");
			play.Session.Wait(1f);
			return play;
		}

		/// <summary>Ticks the boxes of each answer given and goes on to the next question.</summary>
		private static void Answer(Play play, params string[] answers) {
			foreach (string answer in answers) {
				foreach (char box in answer)
					Assert.True(play.Session.Tap("Answer_" + box));
				play.Session.Tap("NextButton");
			}
		}

		/// <summary>The stored "KnowledgeTest" record, read back through DBManager's own decryption once written.</summary>
		private static string Record(Play play) {
			string record = null;
			Assert.True(play.Until(() => (record = play.Records().FirstOrDefault(line => line.Contains("\"type\":\"KnowledgeTest\""))) != null));
			return record;
		}

		[Fact]
		public void FirstLaunchAnswersEveryQuestionSeesTheScoreAndGoesToTheMenu() {
			using (var play = FirstLaunch()) {
				Assert.Equal("EG_Test", play.Scene);
				Assert.True(play.Session.Tap("StartButton"));
				Assert.True(play.Session.Tap("NextButton"));
				Assert.NotNull(GameObject.Find("BlockNext"));
				Assert.NotNull(GameObject.Find("Question_1"));

				Answer(play, rightAnswers);
				Assert.Equal("100% 正确 (12 / 12)", GameObject.Find("TestGUI/Results/Base/ResultText").GetComponent<Text>().text);
				Assert.Contains("\"CorrectQuestions\":12", Record(play));
				Assert.Equal(1, PlayerPrefs.GetInt("FirstTestProposed"));
				Assert.Equal(1, PlayerPrefs.GetInt("FirstTestCompleted"));

				Assert.True(play.Session.Tap("QuitTest"));
				play.Session.Wait(1f);
				Assert.Equal("EG_Menu_Mobile", play.Scene);
			}
		}

		[Fact]
		public void ScoreCountsRightQuestionsAndMatchingBoxes() {
			using (var play = FirstLaunch()) {
				play.Session.Tap("StartButton");
				// Question 1 with only B ticked: wrong, yet 3 of its 5 boxes match; 62 boxes in all.
				Answer(play, new[] { "B" }.Concat(rightAnswers.Skip(1)).ToArray());
				Assert.Equal("91% 正确 (11 / 12)", GameObject.Find("TestGUI/Results/Base/ResultText").GetComponent<Text>().text);
				string record = Record(play);
				Assert.Contains("\"TestScore\":60", record);
				Assert.Contains("\"Q1B\":1,\"Q1C\":0", record);
			}
		}

		[Fact]
		public void SecondTestQuitMidwayScoresOnlyTheQuestionsBeforeAndMarksItProposed() {
			using (var play = FirstLaunch()) {
				PlayerPrefs.SetInt("FirstTestProposed", 1);
				SceneManager.LoadScene("EG_Test");
				play.Session.Wait(0.5f);
				Assert.NotNull(GameObject.Find("Request_Second"));
				play.Session.Tap("StartButton");
				Answer(play, rightAnswers.Take(2).ToArray());
				play.Session.Run("key Escape");
				Assert.True(play.Session.Tap("ResumeTest"));
				Assert.Null(GameObject.Find("Request_Exit"));
				play.Session.Run("key Escape");
				Assert.True(play.Session.Tap("QuitTest"));

				string record = Record(play);
				Assert.Contains("\"PrePost\":1", record);
				Assert.Contains("\"LastCompletedQuestion\":2", record);
				Assert.Contains("\"CorrectQuestions\":2", record);
				Assert.Equal(1, PlayerPrefs.GetInt("SecondTestProposed"));
				Assert.Equal(0, PlayerPrefs.GetInt("FirstTestCompleted"));
				play.Session.Wait(0.5f);
				Assert.Equal("EG_Menu_Mobile", play.Scene);
			}
		}
	}
}
