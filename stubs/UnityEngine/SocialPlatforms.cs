// Stand-in for the Unity engine API (Social, UnityEngine.SocialPlatforms): the game services' sign-in. There is no
// service here: signing in fails, nothing is reported and no service screen opens; each call back gets false.
using System;

namespace UnityEngine.SocialPlatforms {
	public interface ILocalUser {
		bool authenticated { get; }
		string userName { get; }
		string id { get; }
		void Authenticate(Action<bool> callback);
	}

	/// <summary>The local user of the stand-in service: never signed in.</summary>
	internal sealed class StandInLocalUser : ILocalUser {
		public bool authenticated {
			get { return false; }
		}

		public string userName {
			get { return string.Empty; }
		}

		public string id {
			get { return string.Empty; }
		}

		public void Authenticate(Action<bool> callback) {
			callback?.Invoke(false);
		}
	}
}

namespace UnityEngine {
	using UnityEngine.SocialPlatforms;

	public static class Social {
		private static readonly ILocalUser user = new StandInLocalUser();

		public static ILocalUser localUser {
			get { return user; }
		}

		public static void ReportScore(long score, string board, Action<bool> callback) {
			callback?.Invoke(false);
		}

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) {
			callback?.Invoke(false);
		}

		public static void ShowLeaderboardUI() {
		}

		public static void ShowAchievementsUI() {
		}
	}
}
