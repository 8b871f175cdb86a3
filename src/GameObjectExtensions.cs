using UniRx;
using UnityEngine;

public static class GameObjectExtensions
{
	/// <summary>
	/// Keeps the GameObject active while the latest value is true.
	/// </summary>
	public static IDisposable SubscribeToActive(this IObservable<bool> source, GameObject gameObject)
	{
		return source.Subscribe(gameObject.SetActive);
	}
}
