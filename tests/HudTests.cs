/*
 * Tests two HUD views driven by reactive values. The co-star panel follows PlayerData's co-star
 * and timer. The sync panel follows AccountLinkService's account conflict and reports each choice
 * on ResolvedAccount.
 */
using UniRx;
using UnityEngine;
using Xunit;

public class HudTests
{
	[Fact]
	public void CoStarShowsTheirFaceAndTheSecondsLeftRoundedUpUntilTheTimerEnds()
	{
		var scene = Run.Started();
		var player = scene.Get<PlayerData>();
		var material = scene.CoStarFace.material;

		player.CurrentCoStar.Value = "Luna";
		player.CoStarTimer.Value = 4.2f;
		// 4.2 seconds round up to 5 and show as 0:05.
		Assert.Equal((true, false, "0:05"), (scene.CoStarActive.activeSelf, scene.CoStarInActive.activeSelf, scene.CoStarTimerText.text));
		Assert.Equal("Luna", scene.CoStarFace.material.GetTexture("_MainTex").name);
		// The earlier material is expected to stay without a texture, so the face gets another
		// material object.
		Assert.Null(material.GetTexture("_MainTex"));

		player.CoStarTimer.Value = 0.2f;
		// From 0.2 the timer is expected to run out on its own, clearing the co-star and the face.
		Run.Until(() => scene.CoStarInActive.activeSelf);
		Assert.Equal((false, "", "0:00"), (scene.CoStarActive.activeSelf, player.CurrentCoStar.Value, scene.CoStarTimerText.text));
		Assert.Null(scene.CoStarFace.material.GetTexture("_MainTex"));
	}

	[Fact]
	public void ConflictOpensThePanelAndEachChoiceResolvesItAndClosesItButAFailedRelinkDoesNot()
	{
		var scene = Run.Started();
		var links = scene.Get<AccountLinkService>();
		var cloud = scene.LoginWithCustomId("cloud");
		var local = new AccountData { PlayTime = 65, Followers = 3 };
		var social = new AccountData { PlayFabId = cloud.Field("PlayFabId"), SessionTicket = "unknown", PlayTime = 3600, Followers = 900 };
		var resolved = new List<AccountData>();
		links.ResolvedAccount.Subscribe(resolved.Add);
		var ui = scene.SyncUI;
		Assert.False(ui.gameObject.activeSelf);

		links.SocialAccountConflict.Value = new AccountConflict { LocalData = local, SocialData = social };
		// Times show as minutes and seconds, without hours: 65 gives 1:05 and 3600 gives 60:00.
		Assert.Equal(new[] { "1:05", "3", "60:00", "900" }, new[] { ui.localPlayTime.text, ui.localFollowers.text, ui.cloudPlayTime.text, ui.cloudFollowers.text });
		ui.ChooseSocialServiceProgress();
		// The unknown ticket fails the relink, so after the wait the panel is expected to be still
		// open with nothing resolved.
		Thread.Sleep(500);
		Assert.Equal((0, true), (resolved.Count, ui.gameObject.activeSelf));
		ui.ChooseLocalProgress();
		ui.ChooseLocalProgress();
		Assert.Equal(new[] { local, local }, resolved);
		Assert.False(ui.gameObject.activeSelf);

		social.SessionTicket = cloud.Field("SessionTicket");
		links.SocialAccountConflict.Value = new AccountConflict { LocalData = local, SocialData = social };
		ui.ChooseSocialServiceProgress();
		Run.Until(() => resolved.Count == 3 && !ui.gameObject.activeSelf);
		Assert.Same(social, resolved[2]);
		// After a successful relink, the device's custom id is expected to log in to the cloud
		// account.
		Assert.Equal(social.PlayFabId, scene.LoginWithCustomId(SystemInfo.deviceUniqueIdentifier).Field("PlayFabId"));
	}
}
