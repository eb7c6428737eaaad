// Stand-in for Unity's AndroidJavaClass (UnityEngine): there is no Java VM off Android, so static calls answer empty values.
namespace UnityEngine
{
	public class AndroidJavaClass
	{
		readonly string className;
		public AndroidJavaClass(string className) { this.className = className; }

		public T CallStatic<T>(string methodName, params object[] args)
		{
			Debug.LogWarning("AndroidJavaClass: no Java VM for " + className + "." + methodName);
			return typeof(T) == typeof(string) ? (T)(object)string.Empty : default(T);
		}
	}
}
