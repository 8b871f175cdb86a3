public static class NpcParser
{
	/// <summary>
	/// NPCs are stored in the same JSON format as players' avatars.
	/// </summary>
	public static Avatar NpcToAvatar(JSONObject npc)
	{
		return Avatar.JSONToAvatar(npc);
	}
}
