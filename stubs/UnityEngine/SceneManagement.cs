// Stand-in for the Unity engine API (UnityEngine.SceneManagement): scene loads run at the start of the next frame
// through the host's scene builder; an async load holds at 0.9 progress until its activation is allowed.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement {
	public enum LoadSceneMode { Single = 0 }

	public struct Scene {
		internal readonly int handle;
		private readonly string sceneName;

		internal Scene(string name, int handle) {
			sceneName = name;
			this.handle = handle;
		}

		public string name {
			get { return sceneName; }
		}
	}

	public static class SceneManager {
		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

		public static void LoadScene(string sceneName) {
			StandInPlayer.RequestSceneLoad(sceneName, null);
		}

		public static AsyncOperation LoadSceneAsync(string sceneName) {
			var operation = new AsyncOperation();
			StandInPlayer.RequestSceneLoad(sceneName, operation);
			return operation;
		}

		public static Scene GetActiveScene() {
			return StandInPlayer.activeScene;
		}

		internal static void RaiseSceneLoaded(Scene scene) {
			sceneLoaded?.Invoke(scene, LoadSceneMode.Single);
		}
	}
}
