/// <summary>
/// The player's data from the Graph API. Each friend is an untyped dictionary.
/// </summary>
public class MyFacebookData
{
	public List<object> friends = new List<object>();
}
