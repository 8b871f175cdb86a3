/// <summary>
/// What the game knows of another player, such as a boss.
/// </summary>
public class PublicPlayerData
{
	public string playerId;
	public Avatar avatar;
	public TierID leaderboardTier;
	public long timestamp;
}
