/*
 * Saves the player to PlayFab user data under the key "PlayerData", using the given session
 * ticket. The saved JSON holds only Followers, for example {"Followers":1200}.
 */
using System.Text.Json;
using Zenject;

public class PlayFabSaveLoad
{
	public const string SAVE_KEY = "PlayerData";

	[Inject] PlayFabClient playFabClient;

	public IObservable<JSONObject> CopyToCloud(PlayerData player, string playFabId, string sessionTicket)
	{
		var save = JsonSerializer.Serialize(new { Followers = player.Followers.Value });
		return playFabClient.UpdateUserData(new Dictionary<string, string> { [SAVE_KEY] = save }, sessionTicket);
	}
}
