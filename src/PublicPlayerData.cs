/// <summary>
/// Another player's public view: id, avatar, tier and a timestamp.
/// </summary>
public class PublicPlayerData
{
	public string playerId;
	public Avatar avatar;
	public TierID leaderboardTier;
	public long timestamp;
}
