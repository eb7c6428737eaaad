// Stand-in for Rewired's controllers and controller maps (Rewired): the keyboard, joysticks, custom controllers and the maps binding their elements to actions.
using System;
using UnityEngine;

namespace Rewired
{
	public enum ControllerType { Keyboard, Mouse, Joystick, Custom }

	public class Controller
	{
		internal readonly float[] axes;
		internal readonly bool[] buttons;

		internal Controller(ControllerType type, int id, string name, string tag, int axisCount, int buttonCount)
		{
			this.type = type;
			this.id = id;
			this.name = name;
			this.tag = tag;
			axes = new float[axisCount];
			buttons = new bool[buttonCount];
		}

		public int id { get; }
		public string name { get; }
		public string tag { get; }
		public ControllerType type { get; }
		public int buttonCount { get { return buttons.Length; } }

		// A pad's button M is Unity's key Joystick<N>Button<M>, pad N being the joystick with id N - 1.
		public bool GetButton(int index)
		{
			if (type == ControllerType.Joystick) return index < buttons.Length && Input.GetKey(KeyCode.Joystick1Button0 + 20 * id + index);
			return index < buttons.Length && buttons[index];
		}

		internal float Value(Binding b)
		{
			if (type == ControllerType.Keyboard) return Input.GetKey(b.key) ? b.sign : 0f;
			if (b.axis) return b.index < axes.Length ? axes[b.index] * b.sign : 0f;
			return GetButton(b.index) ? b.sign : 0f;
		}
	}

	public class Joystick : Controller
	{
		internal Joystick(int id, string name, Guid typeGuid, int axisCount, int buttonCount)
			: base(ControllerType.Joystick, id, name, null, axisCount, buttonCount)
		{
			hardwareTypeGuid = typeGuid;
		}

		public string hardwareName { get { return name; } }
		public string hardwareIdentifier { get { return name; } }
		public Guid hardwareTypeGuid { get; }
		public long? systemId { get { return id; } }
		public int unityId { get { return id; } }

		/// <summary>
		/// Nothing in this stub writes a joystick's axes, so this gives 0 for every pad and every
		/// index; Rewired returns the pad's raw axis value.
		/// </summary>
		public float GetAxisRaw(int index) { return index < axes.Length ? axes[index] : 0f; }
	}

	public class CustomController : Controller
	{
		internal CustomController(int id, string name, string tag, int axisCount, int buttonCount)
			: base(ControllerType.Custom, id, name, tag, axisCount, buttonCount) { }

		public int axisCount { get { return axes.Length; } }
		public void SetAxisValue(int index, float value) { axes[index] = Mathf.Clamp(value, -1f, 1f); }
		public void SetButtonValue(int index, bool value) { buttons[index] = value; }
	}

	// One element bound to one action: a key (keyboard) or an axis/button index, with a sign.
	internal struct Binding
	{
		public int action;
		public float sign;
		public KeyCode key;
		public bool axis;
		public int index;
	}

	public class ControllerMap
	{
		static int _nextId;
		internal readonly Binding[] bindings;
		internal readonly int categoryId;

		internal ControllerMap(ControllerType type, int controllerId, int categoryId, int layoutId, Binding[] bindings)
		{
			id = _nextId++;
			controllerType = type;
			this.controllerId = controllerId;
			this.categoryId = categoryId;
			this.layoutId = layoutId;
			this.bindings = bindings;
			enabled = true;
		}

		public int id { get; }
		public ControllerType controllerType { get; internal set; }
		public int controllerId { get; internal set; }
		public int layoutId { get; }
		public bool enabled { get; set; }
	}

	public struct InputActionSourceData
	{
		internal InputActionSourceData(Controller controller, ControllerMap map)
		{
			this.controller = controller;
			controllerMap = map;
		}

		public Controller controller { get; }
		public ControllerMap controllerMap { get; }
		public ControllerType controllerType { get { return controller.type; } }
	}

	public class ControllerStatusChangedEventArgs : EventArgs
	{
		internal ControllerStatusChangedEventArgs(Controller c)
		{
			name = c.name;
			controllerId = c.id;
			controllerType = c.type;
		}

		public string name { get; }
		public int controllerId { get; }
		public ControllerType controllerType { get; }
	}
}
