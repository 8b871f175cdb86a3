// Stand-in for the Unity engine, which is not rebuilt: only the members that are called.
using System.Reflection;

namespace UnityEngine;

public class Object
{
	public string name;

	/// <summary>
	/// Does nothing here; Unity destroys the object at the end of the frame.
	/// </summary>
	public static void Destroy(Object obj)
	{
	}
}

public class Component : Object
{
	public GameObject gameObject;
}

public class MonoBehaviour : Component
{
}

public class SerializeField : Attribute
{
}

public class GameObject : Object
{
	readonly List<Component> components = new List<Component>();

	public bool activeSelf { get; private set; } = true;

	public GameObject(string name)
	{
		this.name = name;
	}

	/// <summary>
	/// Unlike Unity, adding a component here calls neither Awake nor OnEnable.
	/// </summary>
	public T AddComponent<T>() where T : Component, new()
	{
		var component = new T { gameObject = this };
		components.Add(component);
		return component;
	}

	public void SetActive(bool value)
	{
		if (value != activeSelf)
		{
			activeSelf = value;
			SendMessage(value ? "OnEnable" : "OnDisable");
		}
	}

	public void SendMessage(string methodName)
	{
		foreach (var component in components)
		{
			component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(component, null);
		}
	}
}

public class Texture : Object
{
}

public class Material : Object
{
	readonly Dictionary<string, Texture> textures;

	public Material(Material source = null)
	{
		textures = source == null ? new Dictionary<string, Texture>() : new Dictionary<string, Texture>(source.textures);
	}

	public void SetTexture(string name, Texture value) => textures[name] = value;

	public Texture GetTexture(string name) => textures.TryGetValue(name, out var texture) ? texture : null;
}

public record struct Color(float r, float g, float b);

public static class Mathf
{
	public static float Ceil(float f) => MathF.Ceiling(f);
}

public static class Random
{
	public static int Range(int minInclusive, int maxExclusive) => System.Random.Shared.Next(minInclusive, maxExclusive);
}

public static class Debug
{
	public static void Log(object message) => Console.WriteLine(message);

	public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);

	public static void LogException(Exception exception) => Console.Error.WriteLine(exception);
}

public static class Application
{
	public static string persistentDataPath;
}

public static class SystemInfo
{
	/// <summary>
	/// Here this is the machine name; Unity gives an id unique to each device.
	/// </summary>
	public static string deviceUniqueIdentifier => Environment.MachineName;
}
