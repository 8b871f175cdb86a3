// Stand-in for the Facebook SDK, a sign-in service that is not rebuilt: tokens know their user.
using System.Collections.Concurrent;

namespace Facebook.Unity;

public class AccessToken
{
	static readonly ConcurrentDictionary<string, string> users = new ConcurrentDictionary<string, string>();

	public string TokenString { get; }
	public string UserId { get; }

	public AccessToken(string tokenString, string userId)
	{
		TokenString = tokenString;
		UserId = userId;
		users[tokenString] = userId;
	}

	public static string UserIdOf(string tokenString) => users.TryGetValue(tokenString, out var userId) ? userId : null;
}
