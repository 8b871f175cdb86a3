/*
 * An avatar's name, looks, items and voice, with a reactive display name seeded from the name, and
 * a parser that builds one from a JSONObject.
 */
using UniRx;
using UnityEngine;

public enum VoiceStyle
{
	ONE,
	TWO
}

public class Avatar
{
	public enum Gender
	{
		FEMALE,
		MALE
	}

	public readonly string name;
	public readonly Gender gender;
	public readonly Color skinColor;
	public readonly Color eyeColor;
	public readonly Dictionary<EquippableItemType, string> items;
	public readonly VoiceStyle voice;
	public readonly ReactiveProperty<string> DisplayName;
	public long SaveFileVersion;

	public Avatar(string name, Gender gender, Color skinColor, Color eyeColor, Dictionary<EquippableItemType, string> items, VoiceStyle voice)
	{
		this.name = name;
		this.gender = gender;
		this.skinColor = skinColor;
		this.eyeColor = eyeColor;
		this.items = items;
		this.voice = voice;
		DisplayName = new ReactiveProperty<string>(name);
	}

	/// <summary>
	/// JSONToAvatar falls back to the first of these when SkinColor is absent.
	/// </summary>
	public static string[] AvailableSkinColors()
	{
		return new[] { "#F1C27D", "#C68642", "#8D5524" };
	}

	/// <summary>
	/// Female and male each get their own fixed default.
	/// </summary>
	public static Color DefaultEyeColor(Gender gender)
	{
		return EquippableItemParser.HexToColor(gender == Gender.FEMALE ? "#4A7A3D" : "#5B3A1E");
	}

	/// <summary>
	/// Absent fields take the defaults: female, the first skin colour, the default eye colour, no
	/// items and voice ONE. String values come escaped, as JSONObject keeps them.
	/// </summary>
	public static Avatar JSONToAvatar(JSONObject json)
	{
		// Read first because the eye colour default depends on it; a value that is no Gender name
		// makes Enum.Parse throw.
		var gender = Enum.Parse<Gender>(JSONExtracting.asString(json, "Gender", () => "FEMALE"));
		// Each key of Items must name an EquippableItemType, so only "HAIR" parses; any other key
		// throws while the dictionary is built.
		var items = JSONExtracting.asJSONObject(json, "Items", JSONObject.Type.OBJECT);
		return new Avatar(
			JSONExtracting.asString(json, "Name", () => string.Empty).JSONUnescape(),
			gender,
			EquippableItemParser.HexToColor(JSONExtracting.asString(json, "SkinColor", () => AvailableSkinColors()[0])),
			json.HasField("EyeColor") ? EquippableItemParser.HexToColor(JSONExtracting.asString(json, "EyeColor")) : DefaultEyeColor(gender),
			items.keys.ToDictionary(key => Enum.Parse<EquippableItemType>(key), key => JSONExtracting.asString(items, key).JSONUnescape()),
			Enum.Parse<VoiceStyle>(JSONExtracting.asString(json, "Voice", () => "ONE")))
		{
			// Cast to int, so 3.9 gives 3; an absent or non-number field gives 0.
			SaveFileVersion = JSONExtracting.asInt(json, "SaveFileVersion", () => 0)
		};
	}
}
