public enum TierID
{
	BRONZE,
	SILVER,
	GOLD,
	PLATINUM
}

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
