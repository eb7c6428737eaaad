// Stand-in for Unity's LayerMask (UnityEngine): layer bit masks and the project's layer names.
namespace UnityEngine
{
	[System.Serializable]
	public struct LayerMask
	{
		// Unity's built-in layers, then the game's own (its TagManager): the cars and the cars being respotted.
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, "Cars", "RespotCar" };
		public int value;
		public static implicit operator int(LayerMask m) { return m.value; }
		public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
		public static int NameToLayer(string name) { return name == null ? -1 : System.Array.IndexOf(names, name); }
	}
}
