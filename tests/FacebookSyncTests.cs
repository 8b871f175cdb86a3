using Facebook.Unity;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class FacebookSyncTests
{
	static string CustomInfoFile => Application.persistentDataPath + SocialPlatformService.FB_CUSTOM_ID_FILE;

	static string Token(string facebookId) => new AccessToken("token-" + facebookId, facebookId).TokenString;

	static void Push(Scene scene, FacebookEvent kind, object data) => scene.Get<FacebookService>().FacebookEvents.OnNext(Tuple.Create(kind, data));

	static void Login(Scene scene, string facebookId) => Push(scene, FacebookEvent.LOGIN, new AccessToken(Token(facebookId), facebookId));

	static JSONObject NewAccount(Scene scene, string facebookId) => scene.Get<PlayFabClient>().LoginWithFacebook(Token(facebookId), true).Wait();

	static string AccountOf(Scene scene, string facebookId) => scene.Get<PlayFabClient>().GetPlayFabToFacebookIdMapping(new List<string> { facebookId }).Wait().Keys.SingleOrDefault();

	static string Save(Scene scene, string playFabId) => scene.Get<PlayFabClient>().GetUserData(null, playFabId).Wait().GetField(PlayFabSaveLoad.SAVE_KEY).GetField("Value").str.JSONUnescape();

	// After an ACCOUNT_NOT_FOUND login has linked the Facebook id to the device's account, the game restarts.
	static Scene LinkedScene(string facebookId)
	{
		var scene = Run.Started();
		Login(scene, facebookId);
		Run.Until(() => AccountOf(scene, facebookId) == scene.Get<PlayerData>().playerId);
		return Run.Started(scene.Server, Application.persistentDataPath);
	}

	[Fact]
	public void UnknownFacebookIdIsLinkedToTheAccountWhichThenLogsInAgainWithoutRestart()
	{
		var restarts = SceneManager.LoadCount;
		var scene = LinkedScene("fb-ann");
		var client = scene.Get<PlayFabClient>();
		var playerId = client.LoggedOnPlayerId.Value;
		Assert.Equal("fb-ann", client.LinkedFacebookId);

		Login(scene, "fb-ann");
		Thread.Sleep(500);

		Assert.Equal(playerId, client.LoggedOnPlayerId.Value);
		Assert.Equal(restarts, SceneManager.LoadCount);
	}

	[Fact]
	public void FacebookIdOfAnotherAccountGetsTheStoredCustomIdLinkedAndRestarts()
	{
		var scene = Run.Started();
		var bob = JSONExtracting.asString(NewAccount(scene, "fb-bob"), "PlayFabId");
		var restarts = SceneManager.LoadCount;

		Login(scene, "fb-bob");
		Run.Until(() => SceneManager.LoadCount == restarts + 1);
		var customId = scene.Get<SocialPlatformService>().GetCustomInfo().ToString();
		Assert.DoesNotContain("CustomId", File.ReadAllText(CustomInfoFile));
		Login(scene, "fb-bob");
		Run.Until(() => SceneManager.LoadCount == restarts + 2);

		Assert.Equal(customId, scene.Get<SocialPlatformService>().GetCustomInfo().ToString());
		Assert.Equal(bob, Run.Started(scene.Server, Application.persistentDataPath).Get<PlayerData>().playerId);
	}

	[Fact]
	public void NewAccountGetsTheLocalProgressButCloudDataOfVersionTwoStays()
	{
		var scene = LinkedScene("fb-cat");
		scene.Get<PlayerData>().Followers.Value = 42;
		var eve = NewAccount(scene, "fb-eve");
		var eveSave = new Dictionary<string, string> { [PlayFabSaveLoad.SAVE_KEY] = "{\"Followers\":7}" };
		scene.Get<PlayFabClient>().UpdateUserData(eveSave, JSONExtracting.asString(eve, "SessionTicket")).Wait();
		scene.Get<PlayFabClient>().UpdateUserData(eveSave, JSONExtracting.asString(eve, "SessionTicket")).Wait();
		var restarts = SceneManager.LoadCount;

		Login(scene, "fb-dan");
		Login(scene, "fb-eve");
		Run.Until(() => SceneManager.LoadCount == restarts + 2);

		Assert.Equal("{\"Followers\":42}", Save(scene, AccountOf(scene, "fb-dan")));
		Assert.Equal("{\"Followers\":7}", Save(scene, JSONExtracting.asString(eve, "PlayFabId")));
	}

	[Fact]
	public void UnreadableCustomInfoReadsAsEmpty()
	{
		var scene = Run.Started();
		File.WriteAllText(CustomInfoFile, "not encrypted");

		Assert.Equal("{}", scene.Get<SocialPlatformService>().GetCustomInfo().ToString());
	}

	[Fact]
	public void FriendsWithAnIdAndAnAccountAreMappedToTheirPlayFabIds()
	{
		var scene = Run.Started();
		var fay = JSONExtracting.asString(NewAccount(scene, "fb-fay"), "PlayFabId");
		var friends = new List<object>
		{
			new Dictionary<string, object> { ["id"] = "fb-fay" },
			new Dictionary<string, object> { ["name"] = "No id" },
			new Dictionary<string, object> { ["id"] = "fb-no-account" }
		};

		Push(scene, FacebookEvent.MY_DATA, new MyFacebookData { friends = friends });
		Run.Until(() => scene.Get<PlayerData>().PlayFabToFBIds.Value.Count > 0);

		Assert.Equal(new Dictionary<string, string> { [fay] = "fb-fay" }, scene.Get<PlayerData>().PlayFabToFBIds.Value);
	}
}
