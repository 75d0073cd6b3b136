using GooglePlayGames.BasicApi;


namespace GooglePlayGames.BasicApi.Multiplayer {
    // Summarizes information about a player participating in a match.
    public class Player : PlayGamesUserProfile {
        // Constructor is internal to prevent subclassing.
        internal Player(string displayName, string playerId, string avatarUrl) : base(displayName, playerId, avatarUrl) {
        }

    }
}
