// Stand-in for the Google Play Games plug-in (outside code that can't be had): the sign-in service. There is no
// service of its own here: activating it changes nothing, and Social's stand-in (UnityEngine.SocialPlatforms) is the
// sign-in service.
namespace GooglePlayGames {
	public sealed class PlayGamesPlatform {
		/// <summary>Would make the service Social's platform; Social's stand-in already is.</summary>
		public static void Activate() {
		}
	}

	/// <summary>A player of the service, as the service describes one; with no service, none is ever made.</summary>
	public class PlayGamesUserProfile {
		internal PlayGamesUserProfile(string displayName, string playerId, string avatarUrl) {
		}
	}
}
