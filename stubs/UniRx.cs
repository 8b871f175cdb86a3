// Stand-in for UniRx, which no registry serves: each operator hands on to System.Reactive.
using UnityEngine.UI;
using Rx = System.Reactive.Linq.Observable;
using RxSubjects = System.Reactive.Subjects;

namespace UniRx;

public static class Observable
{
	public static IObservable<T> Return<T>(T value) => Rx.Return(value);

	public static IObservable<T> Throw<T>(Exception error) => Rx.Throw<T>(error);

	public static IObservable<T> Start<T>(Func<T> function) => Rx.Start(function);

	/// <summary>
	/// Ticks here come on a System.Reactive timer thread, whereas UniRx in Unity ticks on the main
	/// thread by default.
	/// </summary>
	public static IObservable<long> Interval(TimeSpan period) => Rx.Interval(period);

	public static IObservable<TResult> Select<T, TResult>(this IObservable<T> source, Func<T, TResult> selector) => Rx.Select(source, selector);

	public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate) => Rx.Where(source, predicate);

	public static IObservable<TResult> SelectMany<T, TResult>(this IObservable<T> source, Func<T, IObservable<TResult>> selector) => Rx.SelectMany(source, selector);

	public static IObservable<T> Catch<T, TException>(this IObservable<T> source, Func<TException, IObservable<T>> handler) where TException : Exception => Rx.Catch(source, handler);

	public static IObservable<T> CatchIgnore<T, TException>(this IObservable<T> source, Action<TException> handler) where TException : Exception => Rx.Catch(source, (TException e) => { handler(e); return Rx.Empty<T>(); });

	public static IObservable<T> Concat<T>(this IObservable<IObservable<T>> sources) => Rx.Concat(sources);

	public static IObservable<T> Concat<T>(this IEnumerable<IObservable<T>> sources) => Rx.Concat(sources);

	public static IObservable<T> Delay<T>(this IObservable<T> source, TimeSpan dueTime) => Rx.Delay(source, dueTime);

	public static IObservable<T> LastOrDefault<T>(this IObservable<T> source) => Rx.LastOrDefaultAsync(source);

	public static IObservable<T> Do<T>(this IObservable<T> source, Action<T> onNext) => Rx.Do(source, onNext);

	public static T Wait<T>(this IObservable<T> source) => Rx.Wait(source);

	// As in Unity, an unhandled error is logged instead of ending the process.
	public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext) => source.Subscribe(onNext, UnityEngine.Debug.LogException);

	// Nothing is destroyed here, so subscriptions live as long as the process.
	public static T AddTo<T>(this T disposable, UnityEngine.Object owner) where T : IDisposable => disposable;

	public static IDisposable SubscribeToText(this IObservable<string> source, Text text) => source.Subscribe(value => text.text = value);
}

/// <summary>
/// Only OnNext is offered here; UniRx's Subject is also an observer with OnError and OnCompleted.
/// </summary>
public class Subject<T> : IObservable<T>
{
	readonly RxSubjects.Subject<T> subject = new RxSubjects.Subject<T>();

	public void OnNext(T value) => subject.OnNext(value);

	public IDisposable Subscribe(IObserver<T> observer) => subject.Subscribe(observer);
}

// A subscriber gets the current value at once, unless none was set yet.
public class ReactiveProperty<T> : IObservable<T>
{
	readonly Subject<T> changes = new Subject<T>();
	T value;
	bool hasValue;

	public ReactiveProperty()
	{
	}

	public ReactiveProperty(T initialValue)
	{
		value = initialValue;
		hasValue = true;
	}

	public T Value
	{
		get => value;
		set
		{
			if (!hasValue || !EqualityComparer<T>.Default.Equals(this.value, value))
			{
				SetValueAndForceNotify(value);
			}
		}
	}

	public void SetValueAndForceNotify(T value)
	{
		this.value = value;
		hasValue = true;
		changes.OnNext(value);
	}

	public IDisposable Subscribe(IObserver<T> observer)
	{
		if (hasValue)
		{
			observer.OnNext(value);
		}
		return changes.Subscribe(observer);
	}
}

/// <summary>
/// A plain Dictionary with no change streams, whereas UniRx's ReactiveDictionary publishes adds,
/// removes and replacements as observables.
/// </summary>
public class ReactiveDictionary<TKey, TValue> : Dictionary<TKey, TValue>
{
}
