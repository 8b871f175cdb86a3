[Serializable]
public class GameSettings
{
	// The PlayFab API's base URL, without the trailing slash.
	public string PlayFabUrl;
}
