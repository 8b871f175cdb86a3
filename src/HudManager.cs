/*
 * Formats seconds as minutes:seconds, dropping fractions: 125.7 gives "2:05".
 */
using UnityEngine;

public class HudManager : MonoBehaviour
{
	public static string formatSeconds(float seconds)
	{
		var whole = (int)seconds;
		return string.Format("{0}:{1:00}", whole / 60, whole % 60);
	}
}
