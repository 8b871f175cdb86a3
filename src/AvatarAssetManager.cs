/// <summary>
/// The NPCs' avatars by name, read from Npcs.json beside the game.
/// </summary>
public class AvatarAssetManager
{
	public readonly Dictionary<string, JSONObject> Npcs = JSONObject.Create(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Npcs.json")))
		.list.ToDictionary(npc => JSONExtracting.asString(npc, "Name"));
}
