using UniRx;

/// <summary>
/// The local player's state.
/// </summary>
public class PlayerData
{
	public string playerId;
	public ReactiveProperty<long> Followers = new ReactiveProperty<long>(0);
	public PublicPlayerData NextBoss = new PublicPlayerData();

	// Seconds left of the current co-star.
	public ReactiveProperty<float> CoStarTimer = new ReactiveProperty<float>(0f);
	public ReactiveProperty<string> CurrentCoStar = new ReactiveProperty<string>(string.Empty);

	// PlayFab id to Facebook id of the player's Facebook friends.
	public ReactiveProperty<Dictionary<string, string>> PlayFabToFBIds = new ReactiveProperty<Dictionary<string, string>>(new Dictionary<string, string>());
}
