using UnityEngine.SceneManagement;

namespace Headliner
{
	/// <summary>
	/// The default path of every scene change: loads the named scene.
	/// </summary>
	public static class CSceneLoader
	{
		public static void LoadScene(string inSceneName)
		{
			K.Log.Msg("CSceneLoader: Loading Scene: " + inSceneName);
			SceneManager.LoadScene(inSceneName);
		}
	}
}
