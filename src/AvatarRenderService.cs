using UnityEngine;

/// <summary>
/// Renders avatars to textures. The renderer is not rebuilt: an NPC gets a blank placeholder
/// texture named after it.
/// </summary>
public class AvatarRenderService
{
	public void GetTextureForNPCAgentAsync(string npcName, object options, Action<Texture> onRendered)
	{
		onRendered(new Texture { name = npcName });
	}
}
