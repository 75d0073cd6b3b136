using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using Xunit;

namespace EvacGame.Tests {
	/// <summary>Telemetry sending, game services and self promotion, with the server stand-ins started in-process.</summary>
	public class ServicesTests : IDisposable {
		private readonly int telemetryPort = FreePort(), promoPort = FreePort();
		private readonly string recordsFile = Path.Combine(Path.GetTempPath(), "evacgame-tests", Guid.NewGuid().ToString("N") + ".jsonl");

		/// <summary>Sends the code's server hosts to this machine's ports (nothing listens there until a test starts a stand-in).</summary>
		public ServicesTests() {
			Environment.SetEnvironmentVariable("EVACGAME_SERVERS", "data.example=http://localhost:" + telemetryPort + ";promo.example=http://localhost:" + promoPort);
		}

		/// <summary>Leaves the code's server addresses as written.</summary>
		public void Dispose() {
			Environment.SetEnvironmentVariable("EVACGAME_SERVERS", null);
		}

		/// <summary>A localhost port nothing listens on now.</summary>
		private static int FreePort() {
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		/// <summary>The telemetry stand-in on its own credentials file, storing into this test's records file.</summary>
		private TelemetryServer StartTelemetry() {
			return new TelemetryServer(telemetryPort, Path.Combine(AppContext.BaseDirectory, "telemetry-credentials.txt"), recordsFile);
		}

		/// <summary>The records waiting in the app's telemetry file.</summary>
		private static int StoredLines(Play play) {
			string file = Path.Combine(play.DataPath, "logData.db");
			return File.Exists(file) ? File.ReadAllLines(file).Length : 0;
		}

		[Fact]
		public void RecordsStayWhileTheServerIsDownAndAreEmptiedOnceSent() {
			string data = null;
			// The first launch stores the profile record; the second one's send fails and keeps it.
			for (int launch = 0; launch < 2; launch++) {
				using (var play = new Play(dataPath: data)) {
					data = play.DataPath;
					play.Session.Start("EvacGameStarterMobile");
					Assert.True(play.Until(() => StoredLines(play) == 1));
					Assert.False(play.Until(() => StoredLines(play) != 1, 2));
				}
			}
			using (StartTelemetry())
			using (var third = new Play(dataPath: data)) {
				third.Session.Start("EvacGameStarterMobile");
				Assert.True(third.Until(() => StoredLines(third) == 0));
				string[] received = File.ReadAllLines(recordsFile);
				Assert.Single(received);
				Assert.Contains("\"type\":\"DeviceProfile\"", received[0]);
			}
		}

		/// <summary>Stores the progress the menu reads: terms, first test, quality warning and tutorial done, and level 1's medal.</summary>
		private static void Progress(string level1Wings) {
			foreach (string done in new[] { "TermsAccepted", "FirstTestProposed", "GraphicsWarningShown", "TutorialPlayed" })
				PlayerPrefs.SetInt(done, 1);
			PlayerPrefs.SetString("LV1BestScoreWings", level1Wings);
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void SignInAtStartIsFollowedByTheMenuAndTheScoreAndAchievementsReachTheService(bool refused) {
			using (var play = new Play()) {
				if (refused)
					StandInLocalUser.RefuseSignIn();
				Progress(string.Empty);
				play.Session.Start("EvacGameStarterMobile");
				Assert.True(play.Until(() => play.Scene == "EG_Menu_Mobile"));
				play.Session.Wait(0.5f);
				Assert.Equal(refused ? 2 : 1, PlayerPrefs.GetInt("SocialAuthenticated"));
				Assert.Equal(!refused, GameObject.Find("GUI/Main/GameServiceButton/Active") != null);
				Assert.Equal(refused, GameObject.Find("GUI/Main/GameServiceButton/Deactive") != null);
				Assert.Equal(!refused, play.Session.Tap("ShowAchievementsUI") && play.Session.Tap("ShowLeaderboardUI"));
				Assert.Equal(!refused, play.Output.Contains("[log] Social: ShowAchievementsUI") && play.Output.Contains("[log] Social: ShowLeaderboardUI"));

				// A gold run of level 1 in 100 s, as the debriefing sends it.
				EvacGameLogger logger = new GameObject("Logger", typeof(EvacGameLogger)).GetComponent<EvacGameLogger>();
				logger.levelNum = 1;
				logger.currentBadge = "Gold";
				logger.playSeconds = 100.5f;
				logger.timeScore = 100;
				logger.UnlockAchievementAndSendTimeScore();
				Assert.Contains("[log] Social: ReportProgress CgkIgsOIoowPEAIQBQ 100", play.Output);
				Assert.Contains("[log] Social: ReportScore 100000 to leaderboard CgkIgsOIoowPEAIQAQ", play.Output);
				Assert.Contains(refused ? "[log] Failed Post" : "[log] Success Post", play.Output);
			}
		}

		[Theory]
		[InlineData(true, "Silver")]
		[InlineData(false, "Silver")]
		[InlineData(true, "")]
		public void MenuShowsThePromotionOnceLevelOneIsDoneAndTheServerAnswers(bool serverUp, string level1Wings) {
			using (serverUp ? new PromoServer(promoPort, Path.Combine(AppContext.BaseDirectory, "promo-site")) : null)
			using (var play = new Play()) {
				Progress(level1Wings);
				play.Session.Start("EG_Menu_Mobile");
				Transform news = GameObject.Find("GUI/Main").transform.Find("NewsButton");
				bool shown = serverUp && level1Wings != string.Empty;
				Assert.Equal(shown, play.Until(() => news.gameObject.activeSelf, shown ? 10 : 2));
				Assert.NotNull(GameObject.Find("GUI/Main"));
				if (!shown)
					return;
				Assert.True(play.Session.Tap("NewsButton"));
				Assert.NotNull(GameObject.Find("GUI/AdsPanel/AdsImage").GetComponent<Image>().sprite);
				Assert.True(play.Session.Tap("AdsBack"));
				Assert.NotNull(GameObject.Find("GUI/Main"));
				Assert.True(play.Session.Tap("NewsButton"));
				Assert.True(play.Session.Tap("OpenStore"));
				Assert.Contains("[log] OpenURL https://store.example/apps/details?id=com.example.promoted", play.Output);
				Assert.NotNull(GameObject.Find("GUI/Main"));
			}
		}
	}
}
