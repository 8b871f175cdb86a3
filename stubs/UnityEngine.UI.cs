// Stand-in for the Unity engine's UI and scene management: only the members that are called.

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
		// Reloads asked for: the stand-in has no scenes to load.
		public static int LoadCount;

		public static void LoadScene(int sceneBuildIndex)
		{
			Interlocked.Increment(ref LoadCount);
			Debug.Log("Scene " + sceneBuildIndex + " reload requested");
		}
	}
}
