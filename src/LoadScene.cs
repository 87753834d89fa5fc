using UnityEngine.SceneManagement;

/// <summary>
/// Changes the scene; kept across scenes, so that both scenes reach it.
/// </summary>
public class LoadScene : Singleton<LoadScene>
{
	public void ChangeScenery (string scene)
	{
		SceneManager.LoadScene (scene);
	}
}
