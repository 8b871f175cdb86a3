/// <summary>
/// Five boss difficulty levels, ordered from very easy to impossible.
/// </summary>
public enum BossDifficulty
{
	veryEasy,
	easy,
	normal,
	hard,
	impossible
}
