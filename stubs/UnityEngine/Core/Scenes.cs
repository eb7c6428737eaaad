// Stand-in for Unity's SceneManagement (UnityEngine.SceneManagement): scenes are builders registered with StandIn.

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		readonly string _name;
		readonly int _index;
		internal Scene(string name, int index) { _name = name; _index = index; }
		public string name { get { return _name ?? ""; } }
		public bool IsValid() { return _name != null; }
		public static bool operator ==(Scene a, Scene b) { return a._name == b._name && a._index == b._index; }
		public static bool operator !=(Scene a, Scene b) { return !(a == b); }
		public override bool Equals(object o) { return o is Scene s && s == this; }
		public override int GetHashCode() { return _index; }
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene() { return StandIn.activeScene; }
		public static void LoadScene(string sceneName) { LoadSceneAsync(sceneName); }
		/// <summary>
		/// A second call before the frame ends replaces the first here, and the first operation
		/// never completes, whereas Unity carries out each requested load.
		/// </summary>
		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			StandIn.pendingScene = sceneName;
			return StandIn.pendingSceneOp = new AsyncOperation();
		}
	}
}
