// Stand-in for Rewired's Player (Rewired): one input seat; its action states come from the controllers and enabled maps it holds.
using System.Collections.Generic;

namespace Rewired
{
	public class Player
	{
		/// <summary>
		/// A fixed double-press window for every action, while Rewired takes the double-press speed
		/// from each action's input behavior.
		/// </summary>
		const float DoublePressTime = 0.3f;
		static readonly InputActionSourceData[] NoSources = new InputActionSourceData[0];

		readonly float[] _value;
		readonly bool[] _held, _wasHeld, _double;
		readonly float[] _lastDown;
		readonly IList<InputActionSourceData>[] _sources;

		internal Player(int id, string name, int actionCount)
		{
			this.id = id;
			this.name = name;
			controllers = new ControllerHelper(this);
			_value = new float[actionCount];
			_held = new bool[actionCount];
			_wasHeld = new bool[actionCount];
			_double = new bool[actionCount];
			_lastDown = new float[actionCount];
			_sources = new IList<InputActionSourceData>[actionCount];
			for (int a = 0; a < actionCount; a++) { _lastDown[a] = float.NegativeInfinity; _sources[a] = NoSources; }
		}

		public int id { get; }
		public string name { get; }
		public bool isPlaying { get; set; }
		public ControllerHelper controllers { get; }

		public float GetAxis(string actionName)
		{
			int a = ReInput.ActionId(actionName);
			return a < 0 ? 0f : _value[a];
		}

		public bool GetButtonDown(string actionName)
		{
			int a = ReInput.ActionId(actionName);
			return a >= 0 && _held[a] && !_wasHeld[a];
		}

		public bool GetButtonDoublePressDown(string actionName)
		{
			int a = ReInput.ActionId(actionName);
			return a >= 0 && _double[a];
		}

		public IList<InputActionSourceData> GetCurrentInputSources(string actionName)
		{
			int a = ReInput.ActionId(actionName);
			return a < 0 ? NoSources : _sources[a];
		}

		// Once a frame: reads every element of every enabled map on a controller this player holds.
		internal void Poll(float now)
		{
			for (int a = 0; a < _value.Length; a++)
			{
				_wasHeld[a] = _held[a];
				_value[a] = 0f;
				_sources[a] = NoSources;
			}
			if (isPlaying)
			{
				foreach (ControllerMap map in controllers.maps.list)
				{
					if (!map.enabled) continue;
					Controller c = controllers.Find(map.controllerType, map.controllerId);
					if (c == null) continue;
					foreach (Binding b in map.bindings)
					{
						float v = c.Value(b);
						if (v == 0f) continue;
						if (System.Math.Abs(v) > System.Math.Abs(_value[b.action])) _value[b.action] = v;
						if (_sources[b.action] == NoSources) _sources[b.action] = new List<InputActionSourceData>();
						_sources[b.action].Add(new InputActionSourceData(c, map));
					}
				}
			}
			for (int a = 0; a < _value.Length; a++)
			{
				_held[a] = _value[a] != 0f;
				_double[a] = false;
				if (!_held[a] || _wasHeld[a]) continue;
				_double[a] = now - _lastDown[a] <= DoublePressTime;
				_lastDown[a] = _double[a] ? float.NegativeInfinity : now;
			}
		}

		public class ControllerHelper
		{
			readonly Player _owner;
			readonly List<Controller> _list = new List<Controller>();

			internal ControllerHelper(Player owner)
			{
				_owner = owner;
				maps = new MapHelper(this);
			}

			public MapHelper maps { get; }

			public IList<Joystick> Joysticks
			{
				get { return _list.FindAll(c => c is Joystick).ConvertAll(c => (Joystick)c); }
			}

			// A joystick brings its map from the data (category and layout Default) to the player, and takes it away again.
			public void AddController(Controller controller, bool removeFromOtherPlayers)
			{
				if (removeFromOtherPlayers)
					foreach (Player p in ReInput.players.AllPlayers)
						if (p != _owner) p.controllers.RemoveController(controller);
				if (!_list.Contains(controller)) _list.Add(controller);
				if (controller.type == ControllerType.Joystick) maps.LoadMap(ControllerType.Joystick, controller.id, 0, 0);
			}

			public void AddController(ControllerType type, int controllerId, bool removeFromOtherPlayers)
			{
				Controller c = ReInput.controllers.Find(type, controllerId);
				if (c != null) AddController(c, removeFromOtherPlayers);
			}

			public void RemoveController(Controller controller)
			{
				_list.Remove(controller);
				if (controller.type == ControllerType.Joystick) maps.list.RemoveAll(m => m.controllerType == ControllerType.Joystick && m.controllerId == controller.id);
			}

			public T GetControllerWithTag<T>(string tag) where T : Controller
			{
				return (T)_list.Find(c => c is T && c.tag == tag);
			}

			// The keyboard is every player's; other controllers only when this player holds them.
			internal Controller Find(ControllerType type, int controllerId)
			{
				if (type == ControllerType.Keyboard) return ReInput.controllers.keyboard;
				return _list.Find(c => c.type == type && c.id == controllerId);
			}
		}

		public class MapHelper
		{
			readonly ControllerHelper _controllers;
			internal readonly List<ControllerMap> list = new List<ControllerMap>();

			internal MapHelper(ControllerHelper controllers) { _controllers = controllers; }

			// One map per controller, category and layout: adding another replaces it.
			public void AddMap(ControllerType controllerType, int controllerId, ControllerMap map)
			{
				RemoveMap(controllerType, controllerId, map.categoryId, map.layoutId);
				map.controllerType = controllerType;
				map.controllerId = controllerId;
				list.Add(map);
			}

			public void LoadMap(ControllerType controllerType, int controllerId, int categoryId, int layoutId)
			{
				Controller c = _controllers.Find(controllerType, controllerId);
				ControllerMap map = c == null ? null : ReInput.mapping.Instance(c, categoryId, layoutId);
				if (map != null) AddMap(controllerType, controllerId, map);
			}

			public ControllerMap GetMap(ControllerType controllerType, int controllerId, int categoryId, int layoutId)
			{
				return list.Find(m => m.controllerType == controllerType && m.controllerId == controllerId && m.categoryId == categoryId && m.layoutId == layoutId);
			}

			public IEnumerable<ControllerMap> GetAllMaps() { return list.ToArray(); }

			public void RemoveMap(ControllerType controllerType, int controllerId, int mapId)
			{
				list.RemoveAll(m => m.controllerType == controllerType && m.controllerId == controllerId && m.id == mapId);
			}

			public void RemoveMap(ControllerType controllerType, int controllerId, int categoryId, int layoutId)
			{
				list.Remove(GetMap(controllerType, controllerId, categoryId, layoutId));
			}
		}
	}
}
