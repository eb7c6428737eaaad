/// <summary>
/// A group of debug cheats drawn by CheatSystem while registered. CheatSystem creates one of each
/// subclass through the public parameterless constructor.
/// </summary>
public abstract class Cheater
{
	public abstract bool IsAwake { get; set; }

	public abstract void RegisterCheater();

	public abstract void UnRegisterCheater();

	/// <summary>
	/// Called from CheatSystem.OnGUI; draws with GUILayout.
	/// </summary>
	public abstract void OnDrawCheats();
}
