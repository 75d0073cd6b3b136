using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.SocialPlatforms;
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

		public void Dispose() {
			Environment.SetEnvironmentVariable("EVACGAME_SERVERS", null);
		}

		private static int FreePort() {
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		private TelemetryServer StartTelemetry() {
			return new TelemetryServer(telemetryPort, Path.Combine(AppContext.BaseDirectory, "telemetry-credentials.txt"), recordsFile);
		}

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

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void SignInAtStartIsFollowedAndTheScoreAndAchievementsReachTheService(bool refused) {
			using (var play = new Play()) {
				if (refused)
					StandInLocalUser.RefuseSignIn();
				play.Session.Start("EvacGameStarterMobile");
				Assert.Equal(refused ? 2 : 1, PlayerPrefs.GetInt("SocialAuthenticated"));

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
	}
}
