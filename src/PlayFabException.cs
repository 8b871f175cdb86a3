/// <summary>
/// Carries a PlayFab failure, keeping AccountNotFound apart from all other errors.
/// </summary>
public enum PlayFabError
{
	ACCOUNT_NOT_FOUND,
	OTHER
}

public class PlayFabException : Exception
{
	public readonly PlayFabError error;

	public PlayFabException(PlayFabError error, string message) : base(message)
	{
		this.error = error;
	}
}
