using UniRx;
using Zenject;

/// <summary>
/// Counts the co-star's seconds down in real time. The co-star is active while time is left.
/// </summary>
public class CoStarRunner : IInitializable
{
	const float TICK_SECONDS = 0.1f;

	[Inject] PlayerData player;

	public ReactiveProperty<bool> CoStarActive = new ReactiveProperty<bool>();

	public void Initialize()
	{
		player.CoStarTimer.Subscribe(t => CoStarActive.Value = t > 0);

		Observable.Interval(TimeSpan.FromSeconds(TICK_SECONDS))
			.Where(_ => player.CoStarTimer.Value > 0)
			.Subscribe(_ => player.CoStarTimer.Value = Math.Max(0f, player.CoStarTimer.Value - TICK_SECONDS));
	}
}
