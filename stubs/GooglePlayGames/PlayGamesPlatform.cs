// Stand-in for the Google Play Games plug-in (outside code that can't be had): the sign-in service. There is no
// service here: activating it changes nothing, so Social's stand-in stays the one whose sign-in always fails.
namespace GooglePlayGames {
	public sealed class PlayGamesPlatform {
		/// <summary>Would make the service Social's platform; there is none to make.</summary>
		public static void Activate() {
		}
	}

	/// <summary>A player of the service, as the service describes one; with no service, none is ever made.</summary>
	public class PlayGamesUserProfile {
		internal PlayGamesUserProfile(string displayName, string playerId, string avatarUrl) {
		}
	}
}
