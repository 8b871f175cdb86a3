using UniRx;
using Zenject;

/// <summary>
/// The tiers, lowest first, and the player's tier by followers. Each query gives at least one
/// tier: at the bottom or the top the player's own tier stands in.
/// </summary>
public class FollowersLeaderboardService
{
	[Inject] PlayerData player;

	public readonly List<LeaderboardTier> LeaderboardTiers = new List<LeaderboardTier>
	{
		new LeaderboardTier { Id = TierID.BRONZE, MinFollowers = 0 },
		new LeaderboardTier { Id = TierID.SILVER, MinFollowers = 1000 },
		new LeaderboardTier { Id = TierID.GOLD, MinFollowers = 10000 }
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
