/*
 * The local player's state, mostly reactive properties that the services read and change; playerId
 * is a plain field that PlayFabClient sets at login.
 */
using UniRx;

public class PlayerData
{
	public string playerId;
	public ReactiveProperty<long> Followers = new ReactiveProperty<long>(0);
	public PublicPlayerData NextBoss = new PublicPlayerData();

	public ReactiveProperty<float> CoStarTimer = new ReactiveProperty<float>(0f);
	public ReactiveProperty<string> CurrentCoStar = new ReactiveProperty<string>(string.Empty);

	public ReactiveProperty<Dictionary<string, string>> PlayFabToFBIds = new ReactiveProperty<Dictionary<string, string>>(new Dictionary<string, string>());
}
