using UnityEngine.SceneManagement;

public static class MainSaver
{
	/// <summary>
	/// Reloads the scene, so that the game starts again from the local save.
	/// </summary>
	public static void Restart()
	{
		SceneManager.LoadScene(0);
	}
}
