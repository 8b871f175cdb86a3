/*
 * Sends PlayFab Client API calls as JSON POSTs to the configured URL, each giving an observable of
 * the answer's data or a PlayFabException. Initialize starts one login by custom id, taken from
 * the social platform's CustomId or else the device id, and records the player and the linked
 * Facebook id from it. Session calls chain off that login for its ticket, while login and link
 * calls take a ticket from the caller.
 */
using System.Text;
using System.Text.Json;
using UniRx;
using UnityEngine;
using Zenject;

/// <summary>
/// Calls PlayFab's Client API. At start it logs the device in, and the calls that need that
/// session wait for it.
/// </summary>
public class PlayFabClient : IInitializable
{
	/// <summary>
	/// Shared by all calls, each of which blocks on Send inside Observable.Start.
	/// </summary>
	static readonly HttpClient http = new HttpClient();

	[Inject] GameSettings settings;
	[Inject] PlayerData player;
	[Inject] SocialPlatformService socialPlatformService;

	public ReactiveProperty<string> LoggedOnPlayerId = new ReactiveProperty<string>();
	public string LinkedFacebookId;

	// Observable.Start keeps its result: each call reuses this login.
	IObservable<JSONObject> login;
	/// <summary>
	/// Kept from Initialize so that RelinkDeviceToSocial links this same id to another account.
	/// </summary>
	string customId;

	public void Initialize()
	{
		customId = JSONExtracting.asString(socialPlatformService.GetCustomInfo(), "CustomId", () => SystemInfo.deviceUniqueIdentifier);
		// Must happen before any WithSession call, since login stays null until here.
		login = Post("LoginWithCustomID", new { CustomId = customId, CreateAccount = true }, null);
		login.Subscribe(data =>
		{
			// A JSON null FacebookId, as for an account without a Facebook link, is not a STRING,
			// so LinkedFacebookId becomes null.
			LinkedFacebookId = JSONExtracting.asString(data.GetField("InfoResultPayload").GetField("AccountInfo").GetField("FacebookInfo"), "FacebookId");
			player.playerId = JSONExtracting.asString(data, "PlayFabId");
			LoggedOnPlayerId.Value = player.playerId;
			Debug.Log("Logged in to PlayFab as " + player.playerId);
		});
	}

	public IObservable<JSONObject> LoginWithFacebook(string accessToken, bool createAccount)
	{
		return Post("LoginWithFacebook", new { AccessToken = accessToken, CreateAccount = createAccount }, null);
	}

	public IObservable<JSONObject> LinkCustomId(string customId, bool forceLink, string sessionTicket)
	{
		return Post("LinkCustomID", new { CustomId = customId, ForceLink = forceLink }, sessionTicket);
	}

	public IObservable<JSONObject> LinkFacebookAccount(string accessToken)
	{
		return WithSession("LinkFacebookAccount", new { AccessToken = accessToken });
	}

	public IObservable<Leaderboard> GetLeaderboardTop(string statisticName, int count)
	{
		return WithSession("GetLeaderboard", new { StatisticName = statisticName, MaxResultsCount = count })
			.Select(data => new Leaderboard
			{
				Entries = data.GetField("Leaderboard").list.Select(e => new Leaderboard.Entry { PlayerId = JSONExtracting.asString(e, "PlayFabId"), StatValue = (int)e.GetField("StatValue").n }).ToList()
			});
	}

	public IObservable<JSONObject> GetUserData(List<string> keys, string playFabId)
	{
		return WithSession("GetUserData", new { Keys = keys, PlayFabId = playFabId })
			.Select(data => data.GetField("Data"));
	}

	/// <summary>
	/// The result is keyed by PlayFab id, with Facebook ids as values; a repeated PlayFab id makes
	/// ToDictionary throw.
	/// </summary>
	public IObservable<Dictionary<string, string>> GetPlayFabToFacebookIdMapping(List<string> facebookIds)
	{
		return WithSession("GetPlayFabIDsFromFacebookIDs", new { FacebookIDs = facebookIds })
			.Select(data => data.GetField("Data").list.ToDictionary(pair => JSONExtracting.asString(pair, "PlayFabId"), pair => JSONExtracting.asString(pair, "FacebookId")));
	}

	// The device logs in to the social account from now on.
	public IObservable<JSONObject> RelinkDeviceToSocial(AccountData socialData)
	{
		return LinkCustomId(customId, true, socialData.SessionTicket);
	}

	public IObservable<JSONObject> UpdateUserData(Dictionary<string, string> data, string sessionTicket)
	{
		return Post("UpdateUserData", new { Data = data }, sessionTicket);
	}

	IObservable<JSONObject> WithSession(string call, object request)
	{
		// Every such call posts with the cached login's SessionTicket, so if that login failed,
		// each of them fails with the same error.
		return login.SelectMany(data => Post(call, request, JSONExtracting.asString(data, "SessionTicket")));
	}

	// Gives the answer's "data", or a PlayFabException for its "error".
	public IObservable<JSONObject> Post(string call, object request, string sessionTicket)
	{
		return Observable.Start(() =>
		{
			var message = new HttpRequestMessage(HttpMethod.Post, settings.PlayFabUrl + "/Client/" + call)
			{
				Content = new StringContent(JsonSerializer.Serialize(request), Encoding.UTF8, "application/json")
			};
			message.Headers.Add("X-Authorization", sessionTicket);
			var answer = JSONObject.Create(http.Send(message).Content.ReadAsStringAsync().Result);
			// The body is read whatever the HTTP status. An error "AccountNotFound" maps to
			// ACCOUNT_NOT_FOUND and any other to OTHER, with a message such as "GetUserData:
			// AccountNotFound".
			var error = JSONExtracting.asString(answer, "error");
			if (error != null)
			{
				throw new PlayFabException(error == "AccountNotFound" ? PlayFabError.ACCOUNT_NOT_FOUND : PlayFabError.OTHER, call + ": " + error);
			}
			return answer.GetField("data");
		});
	}
}
