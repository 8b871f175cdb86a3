/*
 * Makes each boolean from a stream switch a GameObject on or off.
 */
using UniRx;
using UnityEngine;

public static class GameObjectExtensions
{
	public static IDisposable SubscribeToActive(this IObservable<bool> source, GameObject gameObject)
	{
		return source.Subscribe(gameObject.SetActive);
	}
}
