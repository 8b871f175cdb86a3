/// <summary>
/// Builds an NPC's Avatar with the same parsing and defaults as any avatar.
/// </summary>
public static class NpcParser
{
	public static Avatar NpcToAvatar(JSONObject npc)
	{
		return Avatar.JSONToAvatar(npc);
	}
}
