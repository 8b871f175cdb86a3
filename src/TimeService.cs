/// <summary>
/// Gives the current UTC time in ticks of 100 nanoseconds.
/// </summary>
public class TimeService
{
	public long NowTicks()
	{
		return DateTime.UtcNow.Ticks;
	}
}
