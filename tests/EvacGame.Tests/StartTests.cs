/*
 * Covers the start scene across launches. A first launch writes default settings, stores one
 * device profile record, and waits on the terms until they are accepted. A relaunch on the same
 * data folder, after the first test was offered, goes straight to the menu without a second
 * profile. A device model passed to Play shows the ban panel and stays in the start scene.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace EvacGame.Tests {
	public class StartTests {
		[Fact]
		public void FirstLaunchWritesDefaultsStoresTheProfileAndHoldsTheTermsUntilAccepted() {
			using (var play = new Play()) {
				play.Session.Start("EvacGameStarterMobile");
				// Up to 10 s of real time for the profile record, then two more seconds of game
				// time before checking the defaults.
				Assert.True(play.Until(() => play.Records().Length == 1));
				play.Session.Wait(2f);

				Assert.Equal(50, PlayerPrefs.GetInt("IntSensitivity"));
				Assert.Equal("High", PlayerPrefs.GetString("MobileQuality"));
				Assert.Equal("No", PlayerPrefs.GetString("InvertVerticalAxis"));
				// The -1 fallback tells an unset key apart from a stored 0.
				Assert.Equal(0, PlayerPrefs.GetInt("UseSubtitles", -1));
				Assert.Contains("\"type\":\"DeviceProfile\"", play.Records()[0]);
				Assert.Equal("EvacGameStarterMobile", play.Scene);
				Assert.NotNull(GameObject.Find("Terms"));

				Assert.True(play.Session.Tap("AcceptTerms"));
				play.Session.Wait(1f);
				Assert.Equal("EG_Test", play.Scene);
			}
		}

		[Fact]
		public void LaterLaunchAfterTheFirstTestGoesToTheMenuWithoutANewProfile() {
			string data;
			using (var first = new Play()) {
				data = first.DataPath;
				first.Session.Start("EvacGameStarterMobile");
				first.Session.Tap("AcceptTerms");
				Assert.True(first.Until(() => first.Records().Length == 1));
				// Saved before this session is disposed, so the relaunch on the same folder reads
				// it and skips the first test.
				PlayerPrefs.SetInt("FirstTestProposed", 1);
				PlayerPrefs.Save();
			}
			using (var second = new Play(dataPath: data)) {
				second.Session.Start("EvacGameStarterMobile");
				second.Session.Wait(1f);
				Assert.Equal("EG_Menu_Mobile", second.Scene);
				// Still one record, the first launch's profile, so the relaunch added none.
				Assert.Single(second.Records());
			}
		}

		[Fact]
		public void BannedDeviceShowsTheBanPanelAndNeverLeaves() {
			using (var play = new Play("Amazon KFTT")) {
				play.Session.Start("EvacGameStarterMobile");
				// False because no AcceptTerms button can be tapped while the ban panel is up.
				Assert.False(play.Session.Tap("AcceptTerms"));
				play.Session.Wait(2f);
				Assert.NotNull(GameObject.Find("AmazonBan"));
				Assert.Equal("EvacGameStarterMobile", play.Scene);
			}
		}
	}
}
