/// <summary>
/// Facebook data for the player, with a friends list that starts empty.
/// </summary>
public class MyFacebookData
{
	public List<object> friends = new List<object>();
}
