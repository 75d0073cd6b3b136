/*
 * Drives the main menu scene through a Play host: the quality warning, navigation between panels
 * with Escape as back, settings kept across two Play instances that share one data path, level
 * cards locked or unlocked from PlayerPrefs, swipe paging, and the last two cards loading their
 * scenes. Each test seeds PlayerPrefs before OpenMenu because the menu reads them when it starts.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace EvacGame.Tests {
	public class MenuTests {
		/// <summary>
		/// Path prefix of the level cards; the card number and a child path are appended, e.g.
		/// Level_01/Base/Unlocked.
		/// </summary>
		private const string Levels = "GUI/Levels/LevelPanel/Level_0";

		/// <summary>Opens the menu scene on the play's data, past the quality warning when it was seen.</summary>
		private static void OpenMenu(Play play) {
			play.Session.Start("EG_Menu_Mobile");
			play.Session.Wait(0.5f);
		}

		/// <summary>
		/// GameObject.Find returns null for a missing path, so this throws instead of returning a
		/// name.
		/// </summary>
		private static string Sprite(string path) {
			return GameObject.Find(path).GetComponent<Image>().sprite.name;
		}

		[Fact]
		public void MenuShowsTheQualityWarningNavigatesGoesBackAndOpensLinks() {
			using (var play = new Play()) {
				OpenMenu(play);
				Assert.NotNull(GameObject.Find("GUI/QualityWarning"));
				Assert.True(play.Session.Tap("OkButton"));
				Assert.Equal(1, PlayerPrefs.GetInt("GraphicsWarningShown"));

				Assert.True(play.Session.Tap("SettingsButton"));
				// Opening the settings hides the airplane model; two Escapes step back through
				// About and Settings to Main and bring it back.
				Assert.Null(GameObject.Find("Scene/Airplane"));
				Assert.True(play.Session.Tap("AboutButton"));
				Assert.True(play.Session.Tap("OpenYouTube"));
				// The video link is seen as a log line in the host output.
				Assert.Contains("[log] OpenURL https://www.youtube.com/user/ExampleLab", play.Output);
				play.Session.Run("key Escape");
				Assert.NotNull(GameObject.Find("GUI/Settings"));
				play.Session.Run("key Escape");
				Assert.NotNull(GameObject.Find("GUI/Main"));
				Assert.NotNull(GameObject.Find("Scene/Airplane"));
			}
		}

		[Fact]
		public void SettingsAreKeptAndShownAgainAfterARestart() {
			string data;
			using (var play = new Play()) {
				// The second Play reuses this data path, so what the first one wrote stands in for
				// a restart.
				data = play.DataPath;
				PlayerPrefs.SetInt("GraphicsWarningShown", 1);
				OpenMenu(play);
				play.Session.Tap("SettingsButton");
				play.Session.Tap("ControlsButton");
				// The controls slider starts at 50%; setting 73 must still read 73% after the
				// restart.
				Assert.Equal("50%", GameObject.Find("GUI/Controls/Base/Perc").GetComponent<Text>().text);
				play.Session.Run("set Slider 73");
				play.Session.Tap("SetInvertVAxis");
				play.Session.Run("key Escape");
				play.Session.Tap("GraphicsButton");
				play.Session.Tap("Toggle_Low");
				play.Session.Run("key Escape");
				play.Session.Tap("AudioButton");
				play.Session.Tap("Toggle_Enabled");
				Assert.Equal("Low", PlayerPrefs.GetString("MobileQuality"));
				Assert.Equal(1, PlayerPrefs.GetInt("UseSubtitles"));
			}
			using (var play = new Play(dataPath: data)) {
				OpenMenu(play);
				play.Session.Tap("SettingsButton");
				play.Session.Tap("ControlsButton");
				Assert.Equal("73%", GameObject.Find("GUI/Controls/Base/Perc").GetComponent<Text>().text);
				// Inverting the vertical axis shows the Y toggle as active and leaves the X toggle
				// inactive.
				Assert.Equal("Toggle_Active", Sprite("GUI/Controls/Base/Toggle_Y"));
				Assert.Equal("Toggle_Deactive", Sprite("GUI/Controls/Base/Toggle_X"));
				play.Session.Run("key Escape");
				play.Session.Tap("GraphicsButton");
				Assert.Equal("Radio_Active", Sprite("GUI/Graphics/Base/Toggle_Low"));
				play.Session.Run("key Escape");
				play.Session.Tap("AudioButton");
				Assert.Equal("Radio_Active", Sprite("GUI/Audio/Base/Toggle_Enabled"));
			}
		}

		[Fact]
		public void LockedCardIgnoresATouchAndCardZeroLoadsTheTutorialAfterContinue() {
			using (var play = new Play()) {
				PlayerPrefs.SetInt("GraphicsWarningShown", 1);
				OpenMenu(play);
				play.Session.Tap("PlayButton");
				// With the tutorial not yet played, card 1 is locked: the touch returns false and
				// no loading screen opens.
				Assert.False(play.Session.Touch("Level_01"));
				play.Session.Wait(1f);
				Assert.Null(GameObject.Find("GUI/Loading"));

				Assert.True(play.Session.Touch("Level_00"));
				play.Session.Wait(1f);
				Assert.NotNull(GameObject.Find("GUI/Loading/TouchArea"));
				// The loading screen stays in the menu scene until ContinueToScene is tapped.
				Assert.Equal("EG_Menu_Mobile", play.Scene);
				play.Session.Tap("ContinueToScene");
				play.Session.Wait(1f);
				Assert.Equal("EG00_Tutorial_A320", play.Scene);
			}
		}

		[Fact]
		public void CardsUnlockFromProgressAndShowMedalAndBestTime() {
			using (var play = new Play()) {
				PlayerPrefs.SetInt("GraphicsWarningShown", 1);
				PlayerPrefs.SetInt("TutorialPlayed", 1);
				PlayerPrefs.SetString("LV1BestScoreWings", "Silver");
				PlayerPrefs.SetInt("LV1BestTimeScore", 135);
				OpenMenu(play);
				play.Session.Tap("PlayButton");

				// A best time of 135 s is shown as 2 minutes 15 seconds (2 × 60 + 15).
				Assert.Equal("2分 15秒", GameObject.Find(Levels + "1/Base/Unlocked/Label_Score").GetComponent<Text>().text);
				Assert.Equal("SilverMedal", Sprite(Levels + "1/Base/Unlocked/Badge"));
				// Level 1 has a medal, so card 2 is unlocked but has no badge yet; card 3 stays
				// locked.
				Assert.NotNull(GameObject.Find(Levels + "2/Base/Unlocked/Label_Description1"));
				Assert.Null(GameObject.Find(Levels + "2/Base/Unlocked/Badge"));
				Assert.NotNull(GameObject.Find(Levels + "3/Base/Locked"));
				Assert.Null(GameObject.Find(Levels + "3/Base/Unlocked"));
			}
		}

		[Fact]
		public void FastSwipeStepsByItsLengthAndSlowSwipeSnapsToTheNearestCard() {
			using (var play = new Play()) {
				PlayerPrefs.SetInt("GraphicsWarningShown", 1);
				OpenMenu(play);
				play.Session.Tap("PlayButton");
				// A short quick swipe to the left moves to card 2; a longer slow one ends on card
				// 3.
				play.Session.Swipe(-200f, 0.1f);
				play.Session.Wait(1f);
				Assert.Equal("Radio_Active", Sprite("GUI/Levels/PointsPanel/Point2"));
				play.Session.Swipe(-400f, 0.5f);
				Assert.Equal("Radio_Active", Sprite("GUI/Levels/PointsPanel/Point3"));
			}
		}

		[Theory]
		[InlineData(7, "AirbusA320")]
		[InlineData(8, "LevelEditor")]
		public void RandomAndEditorCardsLoadTheirScenes(int level, string scene) {
			using (var play = new Play()) {
				PlayerPrefs.SetInt("GraphicsWarningShown", 1);
				PlayerPrefs.SetInt("TutorialPlayed", 1);
				// Gold on every earlier level, plus the tutorial flag, unlocks cards 7 and 8.
				for (int i = 1; i < level; i++)
					PlayerPrefs.SetString("LV" + i + "BestScoreWings", "Gold");
				OpenMenu(play);
				play.Session.Tap("PlayButton");
				play.Session.Run("tap Point" + level);
				Assert.True(play.Session.Touch("Level_0" + level));
				play.Session.Wait(1f);
				play.Session.Run("tap ContinueToScene");
				play.Session.Wait(1f);
				Assert.Equal(scene, play.Scene);
				// The random generator object is present only in the scene loaded by card 7.
				Assert.Equal(level == 7, Object.FindObjectOfType<ElevgenRandom>() != null);
			}
		}
	}
}
