using UniRx;
using UnityEngine;
using Xunit;

public class BossTests
{
	// A player on the PlayFab stand-in with an avatar and a statistic named after their tier.
	static string NewPlayer(Scene scene, string name, TierID tier, int followers, int saveFileVersion = 14)
	{
		var login = scene.LoginWithCustomId(name);
		var avatar = new Dictionary<string, string> { ["Avatar"] = "{\"Name\":\"" + name + "\",\"SaveFileVersion\":" + saveFileVersion + "}" };
		scene.Get<PlayFabClient>().UpdateUserData(avatar, login.Field("SessionTicket")).Wait();
		var statistics = new[] { new { StatisticName = tier.ToString(), Value = followers } };
		scene.Get<PlayFabClient>().Post("UpdatePlayerStatistics", new { Statistics = statistics }, login.Field("SessionTicket")).Wait();
		return login.Field("PlayFabId");
	}

	[Fact]
	public void PlayersAreCachedByTierOneAtATimeInterleavedByRank()
	{
		var first = Run.Started();
		// This player is expected to be absent from the cache below, as are the player with no
		// followers and the one with save file version 15.
		NewPlayer(first, SystemInfo.deviceUniqueIdentifier, TierID.BRONZE, 10);
		NewPlayer(first, "no followers", TierID.BRONZE, 0);
		NewPlayer(first, "bronze", TierID.BRONZE, 5);
		NewPlayer(first, "silver", TierID.SILVER, 5);
		NewPlayer(first, "gold", TierID.GOLD, 60);
		NewPlayer(first, "newer", TierID.GOLD, 50, 15);
		NewPlayer(first, "gold 2", TierID.GOLD, 40);

		// Though it has no followers, star is expected first in the cache, after being fetched by
		// id with the display name Star.
		var star = NewPlayer(first, "star", TierID.BRONZE, 0);
		var social = Run.Started(first.Server, Application.persistentDataPath).Get<SocialPlatformService>();
		social.FetchPlayerPublicDataById(star, TierID.BRONZE, "Star");
		Run.Until(() => social.AvailablePlayers.Count == 5);

		// After star come the top player of each tier, then gold 2, which ranks under gold with 40
		// followers against 60.
		Assert.Equal(new[] { "star", "silver", "gold", "bronze", "gold 2" }, social.AvailablePlayers.Values.Select(p => p.avatar.name));
		Assert.Equal(new[] { "gold", "gold 2" }, social.PlayersByLeaderboardTier[TierID.GOLD].Select(p => p.avatar.name));
		Assert.Equal("Star", social.AvailablePlayers[star].avatar.DisplayName.Value);
	}

	[Fact]
	public void BossTierFollowsTheDifficultyAndThePlayersTierStandsInAtTheEdges()
	{
		var scene = Run.Started();
		var social = scene.Get<SocialPlatformService>();
		foreach (var tier in Enum.GetValues<TierID>())
		{
			social.PlayersByLeaderboardTier[tier] = new List<PublicPlayerData> { new PublicPlayerData { playerId = tier.ToString() } };
		}
		void Expect(long followers, BossDifficulty difficulty, params string[] tiers)
		{
			scene.Get<PlayerData>().Followers.Value = followers;
			// Forty calls let each tier a difficulty can yield show up. Order sorts the ids
			// alphabetically, which is why GOLD comes before SILVER.
			Assert.Equal(tiers, Enumerable.Range(0, 40).Select(_ => social.GetNextBossByDifficulty(difficulty).playerId).Distinct().Order());
		}

		Expect(10000, BossDifficulty.veryEasy, "BRONZE", "SILVER");
		Expect(10000, BossDifficulty.easy, "SILVER");
		Expect(10000, BossDifficulty.normal, "GOLD");
		Expect(10000, BossDifficulty.hard, "GOLD");
		Expect(0, BossDifficulty.impossible, "GOLD", "SILVER");
		Expect(0, BossDifficulty.hard, "SILVER");
		Expect(0, BossDifficulty.easy, "BRONZE");
	}

	[Fact]
	public void WithoutAPlayerOfTheTierTheBossIsAnyCachedPlayerElseTheWannabeElseNextBoss()
	{
		var scene = Run.Started();
		var social = scene.Get<SocialPlatformService>();
		var player = scene.Get<PlayerData>();
		player.Followers.Value = 1000;

		var wannabe = social.GetNextBossByDifficulty(BossDifficulty.normal);
		// With no cached player and no NextBoss, a normal boss for 1000 followers is expected to
		// be the wannabe NPC at silver tier.
		Assert.Equal((SocialPlatformService.WANNABE_NPC, TierID.SILVER), (wannabe.avatar.name, wannabe.leaderboardTier));
		player.NextBoss = new PublicPlayerData { playerId = "next" };
		Assert.Same(player.NextBoss, social.GetNextBossByDifficulty(BossDifficulty.normal));
		social.AvailablePlayers["cached"] = new PublicPlayerData();
		// A cached player, even an empty one, is expected to win over NextBoss.
		Assert.Same(social.AvailablePlayers["cached"], social.GetNextBossByDifficulty(BossDifficulty.normal));
	}

	[Fact]
	public void NpcAvatarsComeFromTheNpcDataElseAreTheDefaultAvatar()
	{
		var social = Run.Started().Get<SocialPlatformService>();

		var luna = social.GetSuperstarAvatar();
		var nobody = social.GetNpcAvatar("Nobody");

		Assert.Equal(("Luna", VoiceStyle.TWO, "long_silver"), (luna.name, luna.voice, luna.items[EquippableItemType.HAIR]));
		// An unknown name gives a female avatar with the first skin color, the default female eye
		// color, no items and voice ONE.
		Assert.Equal((Avatar.Gender.FEMALE, EquippableItemParser.HexToColor(Avatar.AvailableSkinColors()[0]), Avatar.DefaultEyeColor(Avatar.Gender.FEMALE), 0, VoiceStyle.ONE), (nobody.gender, nobody.skinColor, nobody.eyeColor, nobody.items.Count, nobody.voice));
	}
}
