// Stand-in for the Unity engine's UI and scene management: only the members that the game's
// scripts and the example's scene call.

namespace UnityEngine.UI
{
	public class Text : MonoBehaviour
	{
		public string text;
	}

	public class Image : MonoBehaviour
	{
		public Material material;
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		static int loadCount;

		/// <summary>
		/// How many scene reloads were asked for: the stand-in has no scenes to load.
		/// </summary>
		public static int LoadCount => loadCount;

		public static void LoadScene(int sceneBuildIndex)
		{
			Interlocked.Increment(ref loadCount);
			Debug.Log("Scene " + sceneBuildIndex + " reload requested");
		}
	}
}
