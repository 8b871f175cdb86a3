using UniRx;
using UnityEngine;
using Xunit;

public class BossTests
{
	// A player on the scene's PlayFab stand-in with a statistic named after their tier.
	static string NewPlayer(PlayFabClient client, string customId, TierID tier, int followers, int saveFileVersion = 14)
	{
		var login = client.Post("LoginWithCustomID", new { CustomId = customId, CreateAccount = true }, null).Wait();
		var ticket = JSONExtracting.asString(login, "SessionTicket");
		var avatar = new Dictionary<string, string> { ["Avatar"] = "{\"Name\":\"" + customId + "\",\"SaveFileVersion\":" + saveFileVersion + "}" };
		client.UpdateUserData(avatar, ticket).Wait();
		var statistics = new[] { new { StatisticName = tier.ToString(), Value = followers } };
		client.Post("UpdatePlayerStatistics", new { Statistics = statistics }, ticket).Wait();
		return JSONExtracting.asString(login, "PlayFabId");
	}

	[Fact]
	public void PlayersAreCachedByTierOneAtATimeInterleavedByRank()
	{
		var first = Run.Started();
		var client = first.Get<PlayFabClient>();
		NewPlayer(client, SystemInfo.deviceUniqueIdentifier, TierID.BRONZE, 10);
		NewPlayer(client, "no-followers", TierID.BRONZE, 0);
		NewPlayer(client, "bronze", TierID.BRONZE, 5);
		NewPlayer(client, "silver", TierID.SILVER, 5);
		NewPlayer(client, "gold", TierID.GOLD, 60);
		NewPlayer(client, "newer", TierID.GOLD, 50, 15);
		NewPlayer(client, "gold 2", TierID.GOLD, 40);

		var social = Run.Started(first.Server, Application.persistentDataPath).Get<SocialPlatformService>();
		Run.Until(() => social.AvailablePlayers.Count == 4);
		social.FetchPlayerPublicDataById(NewPlayer(client, "star", TierID.BRONZE, 1), TierID.BRONZE, "Star");
		Run.Until(() => social.AvailablePlayers.Count == 5);

		Assert.Equal(new[] { "silver", "gold", "bronze", "gold 2" }, social.AvailablePlayers.Values.Take(4).Select(p => p.avatar.name));
		Assert.Equal(new[] { "gold", "gold 2" }, social.PlayersByLeaderboardTier[TierID.GOLD].Select(p => p.avatar.name));
		Assert.Equal("Star", social.AvailablePlayers.Values.Last().avatar.DisplayName.Value);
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
			Assert.Equal(tiers, Enumerable.Range(0, 40).Select(_ => social.GetNextBossByDifficulty(difficulty).playerId).Distinct().Order());
		}

		Expect(10000, BossDifficulty.veryEasy, "BRONZE", "SILVER");
		Expect(10000, BossDifficulty.easy, "SILVER");
		Expect(10000, BossDifficulty.normal, "GOLD");
		Expect(10000, BossDifficulty.hard, "PLATINUM");
		Expect(1000, BossDifficulty.impossible, "GOLD", "PLATINUM");
		Expect(0, BossDifficulty.veryEasy, "BRONZE");
		Expect(0, BossDifficulty.easy, "BRONZE");
		Expect(100000, BossDifficulty.hard, "PLATINUM");
		Expect(100000, BossDifficulty.impossible, "PLATINUM");
	}

	[Fact]
	public void WithoutAPlayerOfTheTierTheBossIsAnyCachedPlayerElseTheWannabeElseNextBoss()
	{
		var scene = Run.Started();
		var social = scene.Get<SocialPlatformService>();
		var player = scene.Get<PlayerData>();
		player.Followers.Value = 1000;

		var wannabe = social.GetNextBossByDifficulty(BossDifficulty.normal);
		Assert.Equal((SocialPlatformService.WANNABE_NPC, TierID.SILVER), (wannabe.avatar.name, wannabe.leaderboardTier));
		player.NextBoss = new PublicPlayerData { playerId = "next" };
		Assert.Same(player.NextBoss, social.GetNextBossByDifficulty(BossDifficulty.normal));
		social.AvailablePlayers["cached"] = new PublicPlayerData { playerId = "cached" };
		Assert.Same(social.AvailablePlayers["cached"], social.GetNextBossByDifficulty(BossDifficulty.normal));
	}

	[Fact]
	public void NpcAvatarsComeFromTheNpcDataElseAreTheDefaultAvatar()
	{
		var social = Run.Started().Get<SocialPlatformService>();

		var luna = social.GetSuperstarAvatar();
		var nobody = social.GetNpcAvatar("Nobody");

		Assert.Equal(("Luna", VoiceStyle.TWO, "long_silver"), (luna.name, luna.voice, luna.items[EquippableItemType.HAIR]));
		Assert.Equal((Avatar.Gender.FEMALE, VoiceStyle.ONE, 0), (nobody.gender, nobody.voice, nobody.items.Count));
		Assert.Equal((EquippableItemParser.HexToColor(Avatar.AvailableSkinColors()[0]), Avatar.DefaultEyeColor(Avatar.Gender.FEMALE)), (nobody.skinColor, nobody.eyeColor));
	}
}
