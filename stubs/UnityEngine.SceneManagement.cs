// Stand-in for UnityEngine.SceneManagement: scenes are builders registered with Player.AddScene.
namespace UnityEngine.SceneManagement {
	public struct Scene {
		public string name;
	}

	public static class SceneManager {
		/// <summary>Destroys every object and builds the scene again; inside a frame, at its end.</summary>
		public static void LoadScene (string sceneName) { Player.Load(sceneName); }
		public static Scene GetActiveScene () => new Scene { name = Player.activeScene };
	}
}
