/// <summary>
/// Holds the PlayFab base URL that PlayFabClient prefixes to every call.
/// </summary>
public class GameSettings
{
	public string PlayFabUrl;
}
