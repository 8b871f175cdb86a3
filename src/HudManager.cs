using UnityEngine;

public class HudManager : MonoBehaviour
{
	/// <summary>
	/// Minutes and seconds, as in 1:05. Minutes are not wrapped into hours.
	/// </summary>
	public static string formatSeconds(float seconds)
	{
		var whole = (int)seconds;
		return string.Format("{0}:{1:00}", whole / 60, whole % 60);
	}
}
