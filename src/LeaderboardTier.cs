/// <summary>
/// A follower tier: its id and the fewest followers that reach it.
/// </summary>
public enum TierID
{
	BRONZE,
	SILVER,
	GOLD
}

public class LeaderboardTier
{
	public TierID Id;
	public long MinFollowers;
}
