/*
 * Turns "#RRGGBB" into a Color, dividing each channel by 255; HAIR is the only item type.
 */
using UnityEngine;

public enum EquippableItemType
{
	HAIR
}

public static class EquippableItemParser
{
	public static Color HexToColor(string hex)
	{
		var rgb = Convert.ToInt32(hex.TrimStart('#'), 16);
		return new Color((rgb >> 16 & 255) / 255f, (rgb >> 8 & 255) / 255f, (rgb & 255) / 255f);
	}
}
