using System.Net;
using System.Net.Sockets;
using System.Reflection;
using PlayFab;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

/// <summary>
/// The host's part: the scene's objects and the PlayFab stand-in, joined as the engine would.
/// </summary>
public class Scene
{
	public readonly PlayFabServer Server;
	public readonly DiContainer Container = new DiContainer();
	public readonly GameObject CoStarActive = new GameObject("CoStarActive");
	public readonly GameObject CoStarInActive = new GameObject("CoStarInActive");
	public readonly Text CoStarTimerText;
	public readonly Image CoStarFace;
	public readonly SyncUI SyncUI;

	public Scene(string persistentDataPath, PlayFabServer server = null)
	{
		// Port 0 makes the system choose a free port; the listener is stopped right away and only
		// its number goes into the URL.
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		var url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		Server = server ?? new PlayFabServer(url);
		Application.persistentDataPath = persistentDataPath;

		var installer = new GameObject("Root").AddComponent<GameInstaller>();
		// Set before InstallBindings, which binds this settings object itself, so PlayFabClient
		// reads this PlayFabUrl on every call.
		installer.settings.PlayFabUrl = Server.Url;
		installer.Container = Container;
		installer.InstallBindings();

		var hud = new GameObject("HUD");
		var coStarManager = hud.AddComponent<CoStarManager>();
		CoStarTimerText = hud.AddComponent<Text>();
		CoStarFace = hud.AddComponent<Image>();
		CoStarFace.material = new Material();
		// The engine fills [SerializeField] fields from the scene file.
		foreach (var name in new[] { "CoStarActive", "CoStarInActive", "CoStarTimerText", "CoStarFace" })
		{
			// Reads this Scene's public field of the same name into CoStarManager's private one,
			// so CoStarTimerText and CoStarFace must already be assigned above.
			typeof(CoStarManager).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(coStarManager, GetType().GetField(name).GetValue(this));
		}

		var panel = new GameObject("SyncUI");
		panel.SetActive(false);
		SyncUI = panel.AddComponent<SyncUI>();
		SyncUI.localPlayTime = panel.AddComponent<Text>();
		SyncUI.localFollowers = panel.AddComponent<Text>();
		SyncUI.cloudPlayTime = panel.AddComponent<Text>();
		SyncUI.cloudFollowers = panel.AddComponent<Text>();

		Container.Inject(coStarManager);
		Container.Inject(SyncUI);
		foreach (var initializable in Container.ResolveAll<IInitializable>())
		{
			initializable.Initialize();
		}
		hud.SendMessage("Start");
	}
}
