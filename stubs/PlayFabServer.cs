// Stand-in for the PlayFab backend, a game's server that is not rebuilt: an in-memory HttpListener
// answering the game's Client API calls and UpdatePlayerStatistics.
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using Facebook.Unity;

namespace PlayFab;

public class PlayFabServer
{
	const string FACEBOOK = "Facebook:";

	class Player
	{
		public string Id, FacebookId;
		public int DataVersion;
		public Dictionary<string, string> Data = new Dictionary<string, string>();
		public Dictionary<string, int> Statistics = new Dictionary<string, int>();
	}

	public readonly string Url;
	readonly HttpListener listener = new HttpListener();
	// Custom ids and Facebook ids, each with its prefix.
	readonly Dictionary<string, Player> logins = new Dictionary<string, Player>();
	readonly Dictionary<string, Player> sessions = new Dictionary<string, Player>();

	public PlayFabServer(string url)
	{
		Url = url;
		listener.Prefixes.Add(url + "/");
		listener.Start();
		new Thread(Serve) { IsBackground = true }.Start();
	}

	// One request at a time, so the accounts need no lock.
	void Serve()
	{
		while (true)
		{
			var context = listener.GetContext();
			JsonObject response;
			try
			{
				var request = JsonNode.Parse(context.Request.InputStream);
				sessions.TryGetValue(context.Request.Headers["X-Authorization"] ?? "", out var caller);
				response = new JsonObject { ["code"] = 200, ["data"] = Answer(context.Request.Url.Segments.Last(), request, caller) };
			}
			catch (Exception e)
			{
				// Here the error is only in the body, as code 400 under HTTP status 200; PlayFab
				// itself answers a failed call with an HTTP error status.
				response = new JsonObject { ["code"] = 400, ["error"] = e.Message };
			}
			context.Response.OutputStream.Write(Encoding.UTF8.GetBytes(response.ToJsonString()));
			context.Response.Close();
		}
	}

	JsonNode Answer(string call, JsonNode request, Player caller)
	{
		if (caller == null && !call.StartsWith("Login"))
		{
			throw new Exception("NotAuthenticated");
		}
		switch (call)
		{
			case "LoginWithCustomID":
				return Login("CustomId:" + request["CustomId"], request);
			case "LoginWithFacebook":
				return Login(FACEBOOK + FacebookUser(request), request);
			case "LinkCustomID":
				return Link("CustomId:" + request["CustomId"], caller);
			case "LinkFacebookAccount":
				return Link(FACEBOOK + FacebookUser(request), caller);
			case "UpdateUserData":
				foreach (var entry in request["Data"].AsObject())
				{
					caller.Data[entry.Key] = (string)entry.Value;
				}
				return new JsonObject { ["DataVersion"] = ++caller.DataVersion };
			case "UpdatePlayerStatistics":
				foreach (var statistic in request["Statistics"].AsArray())
				{
					caller.Statistics[(string)statistic["StatisticName"]] = (int)statistic["Value"];
				}
				return new JsonObject();
			case "GetUserData":
				// Here Keys is ignored and every entry comes back, and a missing PlayFabId finds
				// no account; PlayFab filters by Keys and defaults to the caller.
				var owner = logins.Values.FirstOrDefault(p => p.Id == (string)request["PlayFabId"]) ?? throw new Exception("AccountNotFound");
				var data = new JsonObject();
				foreach (var entry in owner.Data)
				{
					data[entry.Key] = new JsonObject { ["Value"] = entry.Value };
				}
				return new JsonObject { ["Data"] = data };
			case "GetLeaderboard":
				var name = (string)request["StatisticName"];
				var ranked = logins.Values.Distinct().Where(p => p.Statistics.ContainsKey(name)).OrderByDescending(p => p.Statistics[name]).Take((int)request["MaxResultsCount"]);
				// Entries carry only PlayFabId and StatValue, ranked from the top; PlayFab's
				// entries also give Position and DisplayName, starting at StartPosition.
				return new JsonObject { ["Leaderboard"] = new JsonArray(ranked.Select(p => new JsonObject { ["PlayFabId"] = p.Id, ["StatValue"] = p.Statistics[name] }).ToArray()) };
			case "GetPlayFabIDsFromFacebookIDs":
				var known = request["FacebookIDs"].AsArray().Select(id => (string)id).Where(id => logins.ContainsKey(FACEBOOK + id));
				return new JsonObject { ["Data"] = new JsonArray(known.Select(id => new JsonObject { ["FacebookId"] = id, ["PlayFabId"] = logins[FACEBOOK + id].Id }).ToArray()) };
		}
		throw new Exception("APINotFound");
	}

	JsonNode Login(string login, JsonNode request)
	{
		var created = !logins.ContainsKey(login);
		if (created)
		{
			if ((bool?)request["CreateAccount"] != true)
			{
				throw new Exception("AccountNotFound");
			}
			Link(login, new Player { Id = Guid.NewGuid().ToString("N") });
		}
		var account = logins[login];
		var ticket = Guid.NewGuid().ToString();
		sessions[ticket] = account;
		var accountInfo = new JsonObject { ["FacebookInfo"] = new JsonObject { ["FacebookId"] = account.FacebookId } };
		return new JsonObject
		{
			["PlayFabId"] = account.Id,
			["SessionTicket"] = ticket,
			["NewlyCreated"] = created,
			["InfoResultPayload"] = new JsonObject { ["AccountInfo"] = accountInfo, ["UserDataVersion"] = account.DataVersion }
		};
	}

	// Links as with ForceLink.
	JsonNode Link(string login, Player caller)
	{
		logins[login] = caller;
		if (login.StartsWith(FACEBOOK))
		{
			caller.FacebookId = login.Substring(FACEBOOK.Length);
		}
		return new JsonObject();
	}

	static string FacebookUser(JsonNode request) => AccessToken.UserIdOf((string)request["AccessToken"]) ?? throw new Exception("InvalidFacebookToken");
}
