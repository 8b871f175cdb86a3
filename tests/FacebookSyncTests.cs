using Facebook.Unity;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class FacebookSyncTests
{
	static string CustomInfoFile => Application.persistentDataPath + SocialPlatformService.FB_CUSTOM_ID_FILE;

	static AccessToken Token(string facebookId) => new AccessToken("token-" + facebookId, facebookId);

	static void Push(Scene scene, FacebookEvent kind, object data) => scene.Get<FacebookService>().FacebookEvents.OnNext(Tuple.Create(kind, data));

	static void Login(Scene scene, string facebookId) => Push(scene, FacebookEvent.LOGIN, Token(facebookId));

	static JSONObject NewAccount(Scene scene, string facebookId) => scene.Get<PlayFabClient>().LoginWithFacebook(Token(facebookId).TokenString, true).Wait();

	/// <summary>
	/// Gives null when the server maps no account to the id.
	/// </summary>
	static string AccountOf(Scene scene, string facebookId) => scene.Get<PlayFabClient>().GetPlayFabToFacebookIdMapping(new List<string> { facebookId }).Wait().Keys.SingleOrDefault();

	static string Save(Scene scene, string playFabId) => scene.Get<PlayFabClient>().GetUserData(null, playFabId).Wait().GetField(PlayFabSaveLoad.SAVE_KEY).GetField("Value").str.JSONUnescape();

	[Fact]
	public void AnUnknownIdIsLinkedThenLogsInAgainAndANewIdOnALinkedAccountCopiesTheProgress()
	{
		var restarts = SceneManager.LoadCount;
		var first = Run.Started();
		Login(first, "fb-ann");
		Run.Until(() => AccountOf(first, "fb-ann") == first.Get<PlayerData>().playerId);
		var scene = Run.Started(first.Server, Application.persistentDataPath);
		Login(scene, "fb-ann");
		// A wrong restart would come late, so the test waits a fixed time and then expects the
		// same player and no new scene load.
		Thread.Sleep(500);
		Assert.Equal((first.Get<PlayerData>().playerId, restarts), (scene.Get<PlayFabClient>().LoggedOnPlayerId.Value, SceneManager.LoadCount));

		scene.Get<PlayerData>().Followers.Value = 42;
		var eve = NewAccount(scene, "fb-eve");
		var eveSave = new Dictionary<string, string> { [PlayFabSaveLoad.SAVE_KEY] = "{\"Followers\":7}" };
		var eveTicket = eve.Field("SessionTicket");
		scene.Get<PlayFabClient>().UpdateUserData(eveSave, eveTicket).Wait();
		scene.Get<PlayFabClient>().UpdateUserData(eveSave, eveTicket).Wait();
		// fb-dan is new to a session linked to fb-ann, and fb-eve has its own account, so the two
		// logins are expected to load the scene twice.
		Login(scene, "fb-dan");
		Login(scene, "fb-eve");
		Run.Until(() => SceneManager.LoadCount == restarts + 2);

		// fb-dan's new account is expected to carry the 42 followers, while eve's own save stays
		// as written.
		Assert.Equal("{\"Followers\":42}", Save(scene, AccountOf(scene, "fb-dan")));
		Assert.Equal("{\"Followers\":7}", Save(scene, eve.Field("PlayFabId")));
	}

	[Fact]
	public void AnIdOfAnotherAccountGetsTheStoredCustomIdLinkedAndRestarts()
	{
		var scene = Run.Started();
		var social = scene.Get<SocialPlatformService>();
		var bob = NewAccount(scene, "fb-bob").Field("PlayFabId");
		var restarts = SceneManager.LoadCount;

		Login(scene, "fb-bob");
		Run.Until(() => SceneManager.LoadCount == restarts + 1);
		// Bob's account is expected to hold a save with zero followers after the restart.
		Assert.Equal("{\"Followers\":0}", Save(scene, bob));
		var customInfo = social.GetCustomInfo().ToString();
		// The stored custom id is expected not to appear as readable text in the file.
		Assert.DoesNotContain("CustomId", File.ReadAllText(CustomInfoFile));
		Login(scene, "fb-bob");
		Run.Until(() => SceneManager.LoadCount == restarts + 2);
		Assert.Equal(customInfo, social.GetCustomInfo().ToString());
		Assert.Equal(bob, Run.Started(scene.Server, Application.persistentDataPath).Get<PlayerData>().playerId);

		// Content that cannot be read back yields an empty object.
		File.WriteAllText(CustomInfoFile, "not encrypted");
		Assert.Equal("{}", social.GetCustomInfo().ToString());
	}

	[Fact]
	public void FriendsWithAnIdAndAnAccountAreMappedToTheirPlayFabIds()
	{
		var scene = Run.Started();
		var fay = NewAccount(scene, "fb-fay").Field("PlayFabId");
		// Only fay, who has both an id and an account, is expected to be mapped.
		var friends = new List<object> { new Dictionary<string, object> { ["id"] = "fb-fay" }, new Dictionary<string, object>(), new Dictionary<string, object> { ["id"] = "fb-none" } };

		Push(scene, FacebookEvent.MY_DATA, new MyFacebookData { friends = friends });
		Run.Until(() => scene.Get<PlayerData>().PlayFabToFBIds.Value.Count > 0);

		Assert.Equal(new Dictionary<string, string> { [fay] = "fb-fay" }, scene.Get<PlayerData>().PlayFabToFBIds.Value);
	}
}
