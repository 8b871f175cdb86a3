/// <summary>
/// Reads the NPC array in Npcs.json into a dictionary by Name; duplicate names throw.
/// </summary>
public class AvatarAssetManager
{
	public readonly Dictionary<string, JSONObject> Npcs = JSONObject.Create(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Npcs.json")))
		.list.ToDictionary(npc => JSONExtracting.asString(npc, "Name"));
}
