/// <summary>
/// One PlayFab account's id, session ticket, play time and follower count.
/// </summary>
public class AccountData
{
	public string PlayFabId;
	public string SessionTicket;
	public float PlayTime;
	public long Followers;
}
