/*
 * Two reactive properties carrying an account conflict and a resolved account; Facebook is the
 * only social platform.
 */
using UniRx;

public enum SocialPlatform
{
	FACEBOOK
}

public class AccountLinkService
{
	public ReactiveProperty<AccountConflict> SocialAccountConflict = new ReactiveProperty<AccountConflict>();
	public ReactiveProperty<AccountData> ResolvedAccount = new ReactiveProperty<AccountData>();
}
