// Stand-in for UnityEngine.SceneManagement.SceneManager: a load takes effect at the end of the frame,
// when the host builds the scene.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public static class SceneManager
	{
		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

		internal static void RaiseLoaded(Scene scene) { sceneLoaded?.Invoke(scene, LoadSceneMode.Single); }

		public static Scene GetActiveScene() { return new Scene(Engine.sActiveScene); }
		public static void LoadScene(string sceneName) { LoadSceneAsync(sceneName); }
		public static void LoadScene(string sceneName, LoadSceneMode mode) { LoadSceneAsync(sceneName); }
		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			Engine.sPendingLoad = new AsyncOperation { _Scene = sceneName };
			return Engine.sPendingLoad;
		}
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return LoadSceneAsync(sceneName); }
	}
}
