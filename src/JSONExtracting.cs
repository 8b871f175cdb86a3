/// <summary>
/// Reads a field of a JSONObject. A field that is absent or of another type gives the fallback.
/// </summary>
public static class JSONExtracting
{
	public static string asString(JSONObject json, string name, Func<string> fallback = null)
	{
		return field(json, name, JSONObject.Type.STRING)?.str ?? fallback?.Invoke();
	}

	public static bool asBool(JSONObject json, string name, Func<bool> fallback)
	{
		var value = field(json, name, JSONObject.Type.BOOL);
		return value != null ? value.b : fallback();
	}

	public static int asInt(JSONObject json, string name, Func<int> fallback)
	{
		var value = field(json, name, JSONObject.Type.NUMBER);
		return value != null ? (int)value.n : fallback();
	}

	public static JSONObject asJSONObject(JSONObject json, string name, JSONObject.Type type)
	{
		return field(json, name, type) ?? JSONObject.Create(type);
	}

	static JSONObject field(JSONObject json, string name, JSONObject.Type type)
	{
		var value = json.GetField(name);
		return value != null && value.type == type ? value : null;
	}
}
