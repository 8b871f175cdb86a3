/*
 * Scene sets Container and the settings' URL before it calls InstallBindings, which registers
 * given instances and single shared services and resolves nothing itself.
 */
using UnityEngine;
using Zenject;

/// <summary>
/// Binds the game's services as singletons, and the GameObject it sits on as "Root".
/// </summary>
public class GameInstaller : MonoInstaller
{
	public GameSettings settings = new GameSettings();

	public override void InstallBindings()
	{
		Container.Bind<GameSettings>().FromInstance(settings);
		Container.Bind<GameObject>().WithId("Root").FromInstance(gameObject);
		Container.Bind<PlayerData>().AsSingle();
		Container.Bind<UIState>().AsSingle();
		Container.Bind<TimeService>().AsSingle();
		Container.Bind<Encryptor>().AsSingle();
		Container.Bind<FacebookService>().AsSingle();
		Container.Bind<AccountLinkService>().AsSingle();
		Container.Bind<FollowersLeaderboardService>().AsSingle();
		Container.Bind<AvatarAssetManager>().AsSingle();
		Container.Bind<AvatarRenderService>().AsSingle();
		Container.Bind<PlayFabSaveLoad>().AsSingle();
		// These three are also bound to each interface they implement, so those that are
		// IInitializable are found by Scene's ResolveAll<IInitializable>.
		Container.BindInterfacesAndSelfTo<PlayFabClient>().AsSingle();
		Container.BindInterfacesAndSelfTo<SocialPlatformService>().AsSingle();
		Container.BindInterfacesAndSelfTo<CoStarRunner>().AsSingle();
	}
}
