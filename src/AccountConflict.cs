/// <summary>
/// Pairs the device's local account data with the social account's data.
/// </summary>
public class AccountConflict
{
	public AccountData LocalData;
	public AccountData SocialData;
}
