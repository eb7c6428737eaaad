// Stand-in for Unity's inspector and serialization attributes (UnityEngine): markers only.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	public abstract class PropertyAttribute : Attribute { }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public sealed class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
	public sealed class MultilineAttribute : PropertyAttribute { public MultilineAttribute() { } public MultilineAttribute(int lines) { } }
	/// <summary>
	/// Takes one type only; Unity's also accepts two or three.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute { public Type m_Type0; public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; } }
	public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	public sealed class ExecuteInEditMode : Attribute { }
}
