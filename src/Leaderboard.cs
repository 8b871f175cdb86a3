/// <summary>
/// A leaderboard's entries, each a PlayFab id with its statistic value.
/// </summary>
public class Leaderboard
{
	public List<Entry> Entries;

	public class Entry
	{
		public string PlayerId;
		public int StatValue;
	}
}
