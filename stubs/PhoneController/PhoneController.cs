// Stand-in for the phone controller app: joins the game over the NetworkTransport stand-in, sends
// its name and held buttons, and prints the colour and game state the game sends back (message
// layout: src/ControllerServerConnection.cs). Usage:
//   PhoneController <game address | discover> <name> [own address, default 127.0.0.1]
// then lines on stdin: buttons and seconds to hold them ("Accel Left 2", "wait 1"), or "quit".
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Text;
using System.Threading;
using UnityEngine.Networking;

public static class PhoneController
{
	const int kGamePort = 2016, kPhonePort = 2015;
	static readonly string[] kButtons = { "Left", "Right", "Accel", "Brake", "Respot" };
	static readonly string[] kStates = { "PreEvent", "InEvent", "EventFinished" };

	public static int Main(string[] args)
	{
		if (args.Length < 2)
		{
			Console.WriteLine("usage: PhoneController <game address | discover> <name> [own address]");
			return 2;
		}
		ConnectionConfig config = new ConnectionConfig();
		config.AddChannel(QosType.StateUpdate);
		byte channel = config.AddChannel(QosType.AllCostDelivery);
		int host = NetworkTransport.AddHost(new HostTopology(config, 1), kPhonePort, args.Length > 2 ? args[2] : "127.0.0.1");
		if (host < 0) return 1;
		Look(host, args[0]);

		ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
		new Thread(() => { string l; while ((l = Console.ReadLine()) != null) lines.Enqueue(l.Trim()); lines.Enqueue("quit"); }) { IsBackground = true }.Start();
		Console.CancelKeyPress += (s, e) => { e.Cancel = true; lines.Enqueue("quit"); };

		byte error;
		Stopwatch clock = Stopwatch.StartNew();
		byte[] buffer = new byte[1024];
		int connection = -1;
		byte held = 0, sent = 0;
		double holdUntil = 0, nextSend = 0;
		while (true)
		{
			int id, channelId, size;
			NetworkEventType e;
			while ((e = NetworkTransport.ReceiveFromHost(host, out id, out channelId, buffer, buffer.Length, out size, out error)) != NetworkEventType.Nothing)
			{
				if (e == NetworkEventType.ConnectEvent)
				{
					connection = id;
					NetworkTransport.StopBroadcastDiscovery();
					Console.WriteLine("Connected, sending name " + args[1]);
					byte[] name = Encoding.UTF8.GetBytes("\u0001" + args[1]);
					NetworkTransport.Send(host, connection, channel, name, name.Length, out error);
				}
				else if (e == NetworkEventType.DisconnectEvent)
				{
					// The game drops every phone when it loads a track; the app looks for it again.
					Console.WriteLine(connection == -1 ? "No answer from the game" : "Disconnected by the game");
					if (connection == -1 && args[0] != "discover") return 1;
					connection = -1;
					Look(host, args[0]);
				}
				else if (e == NetworkEventType.DataEvent && size >= 5 && buffer[0] == 3)
					Console.WriteLine("Colour " + buffer[1] + " " + buffer[2] + " " + buffer[3] + " " + buffer[4]);
				else if (e == NetworkEventType.DataEvent && size >= 3 && buffer[0] == 4)
					Console.WriteLine("Game state " + (buffer[1] < kStates.Length ? kStates[buffer[1]] : buffer[1].ToString()) + ((sbyte)buffer[2] >= 0 ? " position " + (sbyte)buffer[2] : ""));
			}

			double now = clock.Elapsed.TotalSeconds;
			string line;
			if (connection != -1 && now >= holdUntil)
			{
				held = 0;
				while (now >= holdUntil && lines.TryDequeue(out line))
				{
					if (line == "quit")
					{
						NetworkTransport.Disconnect(host, connection, out error);
						Console.WriteLine("Closed");
						return 0;
					}
					double seconds = 0;
					foreach (string word in line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
					{
						int button = Array.FindIndex(kButtons, b => b.Equals(word, StringComparison.OrdinalIgnoreCase));
						if (button >= 0) held |= (byte)(1 << button);
						else if (!double.TryParse(word, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds) && word != "wait")
							Console.WriteLine("Unknown: " + word);
					}
					holdUntil = now + seconds;
					Console.WriteLine("Holding " + (held == 0 ? "nothing" : string.Join(" ", Array.FindAll(kButtons, b => (held & (1 << Array.IndexOf(kButtons, b))) != 0))) + " for " + seconds + " s");
				}
			}
			else if (connection == -1 && now >= holdUntil && lines.TryPeek(out line) && line == "quit") return 0;

			// Held buttons are sent when they change and every 0.2 s, as datagrams can be lost.
			if (connection != -1 && (held != sent || now >= nextSend))
			{
				byte[] controls = { 2, held };
				NetworkTransport.Send(host, connection, channel, controls, controls.Length, out error);
				sent = held;
				nextSend = now + 0.2;
			}
			Thread.Sleep(20);
		}
	}

	static void Look(int host, string game)
	{
		byte error;
		if (game == "discover")
		{
			NetworkTransport.StartBroadcastDiscovery(host, kGamePort, 1000, 1, 1, null, 0, 1000, out error);
			Console.WriteLine("Looking for a game");
		}
		else
		{
			NetworkTransport.Connect(host, game, kGamePort, 0, out error);
			Console.WriteLine("Connecting to " + game + ":" + kGamePort);
		}
	}
}
