// Stand-in for the Unity engine (SceneManagement: scenes are built by the host's registered builders).
namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		internal string sceneName;

		public bool isLoaded
		{
			get { return EngineHost.loaded.Contains(sceneName); }
		}
	}

	public static class SceneManager
	{
		public static Scene GetSceneByName(string name)
		{
			return new Scene { sceneName = name };
		}

		/// <summary>
		/// Unloads every loaded scene and builds this one, at the end of the frame.
		/// </summary>
		public static void LoadScene(string sceneName)
		{
			EngineHost.QueueLoad(sceneName, true, null);
		}

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			var op = new AsyncOperation();
			EngineHost.QueueLoad(sceneName, mode == LoadSceneMode.Single, op);
			return op;
		}

		public static bool UnloadScene(string sceneName)
		{
			return EngineHost.Unload(sceneName);
		}
	}
}
