// Stand-in for Unity's SceneManagement (UnityEngine.SceneManagement): scenes are builders registered with StandIn.
using System.Linq;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		readonly string _name;
		readonly int _index;
		internal Scene(string name, int index) { _name = name; _index = index + 1; }
		public string name { get { return _name ?? ""; } }
		public int buildIndex { get { return _index - 1; } }
		public bool isLoaded { get { return _name != null; } }
		public bool IsValid() { return _name != null; }
		public static bool operator ==(Scene a, Scene b) { return a._name == b._name && a._index == b._index; }
		public static bool operator !=(Scene a, Scene b) { return !(a == b); }
		public override bool Equals(object o) { return o is Scene s && s == this; }
		public override int GetHashCode() { return _index; }
	}

	public static class SceneManager
	{
		public static int sceneCountInBuildSettings { get { return StandIn.scenes.Count; } }
		public static Scene GetActiveScene() { return StandIn.activeScene; }
		public static void LoadScene(string sceneName) { LoadSceneAsync(sceneName); }
		public static void LoadScene(int sceneBuildIndex) { LoadSceneAsync(sceneBuildIndex); }
		public static void LoadScene(string sceneName, LoadSceneMode mode) { LoadSceneAsync(sceneName); }
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
		{
			return LoadSceneAsync(sceneBuildIndex >= 0 && sceneBuildIndex < StandIn.scenes.Count ? StandIn.scenes[sceneBuildIndex].name : "#" + sceneBuildIndex);
		}
		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			StandIn.pendingScene = sceneName;
			return StandIn.pendingSceneOp = new AsyncOperation();
		}
	}
}
