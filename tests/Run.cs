/*
 * Helpers that start scenes and wait on them. Started builds a Scene, by default in a fresh
 * temporary data folder, and blocks until its PlayFab client has logged a player on.
 */
using PlayFab;
using UniRx;
using Xunit;

// Scenes share the engine's statics.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Run
{
	// Given a server and a data folder, the new scene stands for a restart.
	public static Scene Started(PlayFabServer server = null, string persistentDataPath = null)
	{
		var scene = new Scene(persistentDataPath ?? Directory.CreateTempSubdirectory().FullName, server);
		Until(() => scene.Get<PlayFabClient>().LoggedOnPlayerId.Value != null);
		return scene;
	}

	public static T Get<T>(this Scene scene) => scene.Container.Resolve<T>();

	public static JSONObject LoginWithCustomId(this Scene scene, string customId) => scene.Get<PlayFabClient>().Post("LoginWithCustomID", new { CustomId = customId, CreateAccount = true }, null).Wait();

	public static string Field(this JSONObject json, string name) => JSONExtracting.asString(json, name);

	public static void Until(Func<bool> condition)
	{
		var deadline = DateTime.Now.AddSeconds(30);
		while (!condition() && DateTime.Now < deadline)
		{
			Thread.Sleep(50);
		}
		// The condition is checked once more after the 30-second deadline, so a timeout fails the
		// test through Assert.
		Assert.True(condition());
	}
}
