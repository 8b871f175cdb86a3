using UniRx;

public enum SocialPlatform
{
	FACEBOOK
}

/// <summary>
/// A conflict between the local progress and a social account's, and the account that the player
/// chose.
/// </summary>
public class AccountLinkService
{
	public ReactiveProperty<AccountConflict> SocialAccountConflict = new ReactiveProperty<AccountConflict>();
	public ReactiveProperty<AccountData> ResolvedAccount = new ReactiveProperty<AccountData>();
}
