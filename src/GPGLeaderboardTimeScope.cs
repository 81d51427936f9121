/// <summary>
/// Leaderboard time scopes; Unknown is -1 and the rest run one to three.
/// </summary>
public enum GPGLeaderboardTimeScope
{
	Unknown = -1,
	Today = 1,
	ThisWeek = 2,
	AllTime = 3
}
