// Stand-in for the JSONObject asset, which no registry serves. Strings stay escaped, as callers expect.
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
		}
		return JsonSerializer.Serialize<object>(type == Type.NUMBER ? n : type == Type.BOOL ? b : null);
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
				json.type = Type.STRING;
				json.str = element.GetRawText()[1..^1];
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
