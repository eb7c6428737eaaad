// Stand-in for Rewired's ReInput (Rewired): loads the input data (Resources "Rewired/InputData"), owns players and controllers, and polls them before each frame's Update.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace Rewired
{
	public static class ReInput
	{
		public const int SystemPlayerId = 9999999;

		class MapData
		{
			public ControllerType type;
			public string tag, category, layout;
			public Dictionary<string, string[]> bindings;
		}

		class CustomData
		{
			public string tag, name;
			public int axes, buttons;
			public bool everyPlayer;
		}

		class Data
		{
			public string[] actions, categories, layouts;
			public int players;
			public CustomData[] customControllers;
			public MapData[] maps;
		}

		static readonly Data _data;
		static readonly Dictionary<string, int> _actionIds = new Dictionary<string, int>();

		static ReInput()
		{
			_data = JsonConvert.DeserializeObject<Data>(Resources.Load<TextAsset>("Rewired/InputData").text);
			for (int i = 0; i < _data.actions.Length; i++) _actionIds[_data.actions[i]] = i;
			players = new PlayerHelper();
			controllers = new ControllerHelper();
			mapping = new MappingHelper();
			time = new TimeHelper();
			AttachJoysticks();
			int customId = 0;
			foreach (Player p in players.AllPlayers)
				foreach (CustomData cd in _data.customControllers)
				{
					if (cd.everyPlayer == (p.id == SystemPlayerId)) continue;
					var c = new CustomController(customId++, cd.name, cd.tag, cd.axes, cd.buttons);
					controllers.customs.Add(c);
					p.controllers.AddController(c, false);
					p.controllers.maps.LoadMap(ControllerType.Custom, c.id, 0, 0);
				}
			StandIn.BeforeUpdate += Poll;
			StandIn.Resetting += Restart;
			// Ready as soon as the class is first touched and its data is loaded, with no Rewired
			// Input Manager in the scene; Rewired stays not ready until its Input Manager has
			// initialised.
			isReady = true;
		}

		// A fresh engine (StandIn.Reset): nobody playing, no keyboard map or pad held, the pads attached read again, and the scene objects that listened are gone.
		static void Restart()
		{
			foreach (Player p in players.AllPlayers)
			{
				p.isPlaying = p.id == SystemPlayerId;
				p.controllers.maps.list.RemoveAll(m => m.controllerType == ControllerType.Keyboard);
				foreach (Joystick j in p.controllers.Joysticks) p.controllers.RemoveController(j);
			}
			AttachJoysticks();
			ControllerConnectedEvent = null; ControllerPreDisconnectEvent = null; ControllerDisconnectedEvent = null; InputSourceUpdateEvent = null;
		}

		// The pads Unity reports, with Unity's 20 buttons each.
		static void AttachJoysticks()
		{
			controllers.joysticks.Clear();
			string[] names = Input.GetJoystickNames();
			// Each pad gets no axes and 20 buttons, whatever the device has, and a blank type
			// GUID; Rewired builds a joystick from the elements its hardware definition names.
			for (int i = 0; i < names.Length; i++) controllers.joysticks.Add(new Joystick(i, names[i], Guid.Empty, 0, 20));
		}

		public static bool isReady { get; private set; }
		public static PlayerHelper players { get; }
		public static ControllerHelper controllers { get; }
		public static MappingHelper mapping { get; }
		public static TimeHelper time { get; }

		/// <summary>
		/// No code in this stub raises these three events, and pads are read only at start and on
		/// Restart, so a pad plugged in or pulled out during play goes unnoticed; Rewired raises
		/// them as controllers come and go.
		/// </summary>
		public static event Action<ControllerStatusChangedEventArgs> ControllerConnectedEvent;
		public static event Action<ControllerStatusChangedEventArgs> ControllerPreDisconnectEvent;
		public static event Action<ControllerStatusChangedEventArgs> ControllerDisconnectedEvent;
		// Raised just before the controllers are read, so custom controller values set in it count this frame.
		public static event Action InputSourceUpdateEvent;

		internal static int ActionId(string name)
		{
			int id;
			return _actionIds.TryGetValue(name, out id) ? id : -1;
		}

		static void Poll()
		{
			if (InputSourceUpdateEvent != null) InputSourceUpdateEvent();
			float now = Time.unscaledTime;
			foreach (Player p in players.AllPlayers) p.Poll(now);
		}

		public class PlayerHelper
		{
			readonly List<Player> _players = new List<Player>();
			readonly List<Player> _all;

			internal PlayerHelper()
			{
				for (int i = 0; i < _data.players; i++) _players.Add(new Player(i, "Player" + i, _data.actions.Length));
				SystemPlayer = new Player(SystemPlayerId, "System", _data.actions.Length) { isPlaying = true };
				_all = new List<Player>(_players) { SystemPlayer };
			}

			public Player SystemPlayer { get; }
			public IList<Player> Players { get { return _players.AsReadOnly(); } }
			public IList<Player> AllPlayers { get { return _all.AsReadOnly(); } }
			public int playerCount { get { return _players.Count; } }

			public Player GetSystemPlayer() { return SystemPlayer; }
			public Player GetPlayer(int playerId) { return _all.Find(p => p.id == playerId); }
		}

		public class ControllerHelper
		{
			internal readonly Controller keyboard = new Controller(ControllerType.Keyboard, 0, "Keyboard", null, 0, 0);
			internal readonly List<CustomController> customs = new List<CustomController>();
			internal readonly List<Joystick> joysticks = new List<Joystick>();

			public IList<Joystick> Joysticks { get { return joysticks.AsReadOnly(); } }

			public Joystick GetJoystick(int joystickId) { return joysticks.Find(j => j.id == joystickId); }

			internal Controller Find(ControllerType type, int controllerId)
			{
				if (type == ControllerType.Keyboard) return keyboard;
				if (type == ControllerType.Joystick) return GetJoystick(controllerId);
				return customs.Find(c => c.id == controllerId);
			}
		}

		public class MappingHelper
		{
			public ControllerMap GetKeyboardMapInstance(string categoryName, string layoutName)
			{
				return Instance(controllers.keyboard, Array.IndexOf(_data.categories, categoryName), Array.IndexOf(_data.layouts, layoutName));
			}

			// A fresh map for this controller from the data, or null when the data has none.
			internal ControllerMap Instance(Controller c, int categoryId, int layoutId)
			{
				foreach (MapData m in _data.maps)
				{
					if (m.type != c.type || (m.tag != null && m.tag != c.tag)) continue;
					if (Array.IndexOf(_data.categories, m.category) != categoryId || Array.IndexOf(_data.layouts, m.layout) != layoutId) continue;
					var bindings = new List<Binding>();
					foreach (KeyValuePair<string, string[]> kv in m.bindings)
						foreach (string element in kv.Value)
							bindings.Add(Parse(ActionId(kv.Key), element, c.type == ControllerType.Keyboard));
					return new ControllerMap(c.type, c.id, categoryId, layoutId, bindings.ToArray());
				}
				return null;
			}

			// "+UpArrow", "-S", "Escape" (keys), "Axis0", "-Axis1", "Button3" (other controllers).
			static Binding Parse(int action, string element, bool key)
			{
				var b = new Binding { action = action, sign = element[0] == '-' ? -1f : 1f };
				element = element.TrimStart('+', '-');
				if (key) b.key = (KeyCode)Enum.Parse(typeof(KeyCode), element);
				else
				{
					b.axis = element.StartsWith("Axis");
					b.index = int.Parse(element.Substring(b.axis ? 4 : 6));
				}
				return b;
			}
		}

		public class TimeHelper
		{
			public float unscaledTime { get { return Time.unscaledTime; } }
		}
	}
}
