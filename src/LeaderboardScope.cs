/// <summary>
/// Four scopes numbered zero to three: three global and one for friends.
/// </summary>
public enum LeaderboardScope
{
    GlobalAllTime = 0,
    GlobalWeek = 1,
    GlobalDay = 2,
    FriendsAllTime = 3
}
