// Stand-in for the JSONObject asset, which no registry serves, over System.Text.Json. String values
// stay in their escaped JSON form, as the callers expect.
using System.Globalization;
using System.Text.Json;

public class JSONObject
{
	public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

	public Type type;
	public string str;
	public double n;
	public bool b;
	public List<JSONObject> list = new List<JSONObject>();
	public List<string> keys = new List<string>();

	public static JSONObject Create() => Create(Type.OBJECT);

	public static JSONObject Create(Type type) => new JSONObject { type = type };

	public static JSONObject Create(string json) => string.IsNullOrEmpty(json) ? Create(Type.NULL) : From(JsonDocument.Parse(json).RootElement);

	public bool HasField(string name) => keys.Contains(name);

	public JSONObject GetField(string name) => HasField(name) ? list[keys.IndexOf(name)] : null;

	public void AddField(string name, JSONObject value)
	{
		type = Type.OBJECT;
		keys.Add(name);
		list.Add(value);
	}

	/// <summary>
	/// The value is stored as given: a caller escapes it first when it needs to.
	/// </summary>
	public void SetField(string name, string value)
	{
		var field = new JSONObject { type = Type.STRING, str = value };
		if (HasField(name))
		{
			list[keys.IndexOf(name)] = field;
		}
		else
		{
			AddField(name, field);
		}
	}

	public override string ToString()
	{
		switch (type)
		{
			case Type.OBJECT:
				return "{" + string.Join(",", keys.Select((key, i) => "\"" + key + "\":" + list[i])) + "}";
			case Type.ARRAY:
				return "[" + string.Join(",", list) + "]";
			case Type.STRING:
				return "\"" + str + "\"";
			case Type.NUMBER:
				return n.ToString(CultureInfo.InvariantCulture);
			case Type.BOOL:
				return b ? "true" : "false";
		}
		return "null";
	}

	static JSONObject From(JsonElement element)
	{
		var json = new JSONObject();
		switch (element.ValueKind)
		{
			case JsonValueKind.Object:
				foreach (var property in element.EnumerateObject())
				{
					json.AddField(property.Name, From(property.Value));
				}
				json.type = Type.OBJECT;
				break;
			case JsonValueKind.Array:
				json.type = Type.ARRAY;
				json.list.AddRange(element.EnumerateArray().Select(From));
				break;
			case JsonValueKind.String:
				var raw = element.GetRawText();
				json.type = Type.STRING;
				json.str = raw.Substring(1, raw.Length - 2);
				break;
			case JsonValueKind.Number:
				json.type = Type.NUMBER;
				json.n = element.GetDouble();
				break;
			case JsonValueKind.True:
			case JsonValueKind.False:
				json.type = Type.BOOL;
				json.b = element.GetBoolean();
				break;
		}
		return json;
	}
}
