// Stand-in for the Unity engine API (Social, UnityEngine.SocialPlatforms): the game services' sign-in, a plain
// stand-in with no account and no network. Signing in succeeds when asked, unless a test has called
// StandInLocalUser.RefuseSignIn(); reports succeed while signed in. Each sign-in, report and service screen is
// logged (Debug.Log), so the host shows it. Closing the app (StandInPlayer.Reset) signs out.
using System;
using System.Globalization;

namespace UnityEngine.SocialPlatforms {
	public interface ILocalUser {
		bool authenticated { get; }
		string userName { get; }
		string id { get; }
		void Authenticate(Action<bool> callback);
	}

	/// <summary>The local user of the stand-in service.</summary>
	public sealed class StandInLocalUser : ILocalUser {
		private static bool refusing;
		private bool signedIn;

		/// <summary>Makes sign-in fail until the app closes.</summary>
		public static void RefuseSignIn() {
			refusing = true;
		}

		/// <summary>Signs out and lets the next sign-in succeed again.</summary>
		internal void SignOut() {
			signedIn = false;
			refusing = false;
		}

		public bool authenticated {
			get { return signedIn; }
		}

		public string userName {
			get { return signedIn ? "StandIn Player" : string.Empty; }
		}

		public string id {
			get { return signedIn ? "standin-player" : string.Empty; }
		}

		public void Authenticate(Action<bool> callback) {
			signedIn = !refusing;
			Debug.Log("Social: sign-in " + (signedIn ? "succeeded" : "refused"));
			callback?.Invoke(signedIn);
		}
	}
}

namespace UnityEngine {
	using UnityEngine.SocialPlatforms;

	public static class Social {
		private static readonly StandInLocalUser user = new StandInLocalUser();

		public static ILocalUser localUser {
			get { return user; }
		}

		/// <summary>Ends the session with the service, as closing the app does.</summary>
		internal static void SignOut() {
			user.SignOut();
		}

		public static void ReportScore(long score, string board, Action<bool> callback) {
			Debug.Log("Social: ReportScore " + score + " to leaderboard " + board);
			callback?.Invoke(user.authenticated);
		}

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) {
			Debug.Log("Social: ReportProgress " + achievementID + " " + progress.ToString(CultureInfo.InvariantCulture));
			callback?.Invoke(user.authenticated);
		}

		public static void ShowLeaderboardUI() {
			Debug.Log("Social: ShowLeaderboardUI");
		}

		public static void ShowAchievementsUI() {
			Debug.Log("Social: ShowAchievementsUI");
		}
	}
}
