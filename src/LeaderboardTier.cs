public enum TierID
{
	BRONZE,
	SILVER,
	GOLD,
	PLATINUM
}

/// <summary>
/// A band of the followers leaderboard. Its id names the PlayFab statistic of its players.
/// </summary>
public class LeaderboardTier
{
	public readonly TierID Id;
	public readonly long MinFollowers;

	public LeaderboardTier(TierID id, long minFollowers)
	{
		Id = id;
		MinFollowers = minFollowers;
	}
}
