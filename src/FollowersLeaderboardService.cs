using UniRx;
using Zenject;

/// <summary>
/// The tiers of the followers leaderboard, lowest first, and the player's tier, which follows
/// the player's followers. Each query gives at least one tier: at the bottom or the top the
/// player's own tier stands in.
/// </summary>
public class FollowersLeaderboardService
{
	[Inject] PlayerData player;

	public readonly List<LeaderboardTier> LeaderboardTiers = new List<LeaderboardTier>
	{
		new LeaderboardTier(TierID.BRONZE, 0),
		new LeaderboardTier(TierID.SILVER, 1000),
		new LeaderboardTier(TierID.GOLD, 10000),
		new LeaderboardTier(TierID.PLATINUM, 100000)
	};

	public ReactiveProperty<LeaderboardTier> CurrentLeaderboardTier = new ReactiveProperty<LeaderboardTier>();

	[Inject]
	public void Init()
	{
		player.Followers
			.Subscribe(followers => CurrentLeaderboardTier.Value = LeaderboardTiers.Last(t => followers >= t.MinFollowers));
	}

	public List<LeaderboardTier> GetLowerTiers(LeaderboardTier tier)
	{
		return orOwnTier(LeaderboardTiers.TakeWhile(t => t != tier), tier);
	}

	public LeaderboardTier GetTierBelow(LeaderboardTier tier)
	{
		return GetLowerTiers(tier).Last();
	}

	public LeaderboardTier GetTierAbove(LeaderboardTier tier)
	{
		return GetUpperTiers(tier).First();
	}

	public List<LeaderboardTier> GetUpperTiers(LeaderboardTier tier)
	{
		return orOwnTier(LeaderboardTiers.SkipWhile(t => t != tier).Skip(1), tier);
	}

	static List<LeaderboardTier> orOwnTier(IEnumerable<LeaderboardTier> tiers, LeaderboardTier own)
	{
		var list = tiers.ToList();
		return list.Count > 0 ? list : new List<LeaderboardTier> { own };
	}
}
