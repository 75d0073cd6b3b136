/*
 * Pauses a running level and checks that game time, sound and the logger's play clock stop while
 * paused and start again on resume. It also changes two settings from the pause menu and checks
 * that they are stored at once but only take effect on resume. Finally it pauses again, leaves to
 * the menu, and checks that time and sound are back to normal there.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace EvacGame.Tests {
	public class PauseTests {
		[Fact]
		public void PauseStopsTimeAndSoundResumeAppliesTheSettingsAndExitGoesToTheMenu() {
			using (var play = new Play()) {
				play.Session.Start("EG01_Overrun_777");
				play.Session.Wait(3f);
				EvacGameLogger logger = EvacGameLogger.loggerInstance;
				// The first source still playing after 3 s of play; First throws if none is
				// playing.
				AudioSource engine = Object.FindObjectsOfType<AudioSource>().First(s => s.isPlaying);

				Assert.True(play.Session.Tap("PauseGame"));
				Assert.Equal(0f, Time.timeScale);
				Assert.Equal(0f, AudioListener.volume);
				Assert.False(engine.isPlaying);
				// If the logger's play time holds still over a second of waiting, the pause covers
				// its clock too.
				float played = logger.playSeconds;
				play.Session.Wait(1f);
				Assert.Equal(played, logger.playSeconds);

				// Stored at once, applied on resume.
				Assert.True(play.Session.Set("Slider", "80"));
				Assert.True(play.Session.Tap("Toggle_Enabled"));
				Assert.Equal(80, PlayerPrefs.GetInt("IntSensitivity"));
				// The toggle is already tapped here, yet the live flag stays false until resume.
				Assert.False(SimulationManager.simulationManagerInstance.useSubtitles);
				Assert.True(play.Session.Tap("ResumeGame"));
				Assert.Equal(1f, Time.timeScale);
				Assert.Equal(1f, AudioListener.volume);
				Assert.True(engine.isPlaying);
				Assert.True(SimulationManager.simulationManagerInstance.useSubtitles);
				FieldInfo sensitivity = typeof(UserControls).GetField("lookSensitivity", BindingFlags.Instance | BindingFlags.NonPublic);
				// An 80 on the slider is expected to give a look sensitivity of 1.6, compared to
				// three decimal places.
				Assert.Equal(1.6f, (float)sensitivity.GetValue(Object.FindObjectOfType<UserControls>()), 3);
				play.Session.Wait(1f);
				Assert.True(logger.playSeconds > played);

				Assert.True(play.Session.Tap("PauseGame"));
				Assert.True(play.Session.Tap("ExitToMenu"));
				play.Session.Wait(1f);
				Assert.Equal("EG_Menu_Mobile", play.Scene);
				// Leaving from the pause menu must not carry the zero time scale or silence into
				// the menu.
				Assert.Equal(1f, Time.timeScale);
				Assert.Equal(1f, AudioListener.volume);
			}
		}
	}
}
