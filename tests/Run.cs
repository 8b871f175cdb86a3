using PlayFab;
using Xunit;

// The engine's statics, such as Application.persistentDataPath, are shared by every scene.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Run
{
	/// <summary>
	/// A scene logged in to PlayFab. Given a server and a data folder, it stands for a restart.
	/// </summary>
	public static Scene Started(PlayFabServer server = null, string persistentDataPath = null)
	{
		var scene = new Scene(persistentDataPath ?? Directory.CreateTempSubdirectory().FullName, server);
		Until(() => scene.Get<PlayFabClient>().LoggedOnPlayerId.Value != null);
		return scene;
	}

	public static T Get<T>(this Scene scene) => scene.Container.Resolve<T>();

	public static void Until(Func<bool> condition)
	{
		var deadline = DateTime.Now.AddSeconds(30);
		while (!condition() && DateTime.Now < deadline)
		{
			Thread.Sleep(50);
		}
		Assert.True(condition());
	}
}
