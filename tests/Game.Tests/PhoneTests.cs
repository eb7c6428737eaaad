/*
 * Tests phones that join NetworkControllerServer as controllers over loopback UDP through
 * NetworkTransport. A Phone is one transport host with a reliable channel: Poll drains its events,
 * keeps the connection id, sends a name message on connect and records each received message as
 * its bytes in decimal. Serve moves the server to new free ports and resets it, and it is called
 * again after a track loads because the game's connections are gone by then. Run interleaves
 * polling the phones with game frames. Phones send type 1 (name) and type 2 (button bits); the
 * server sends type 3 (colour) and type 4, whose second byte went 0, 1, 2 across lobby, track and
 * finish.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

/// <summary>
/// Phones join over loopback: each test phone is a NetworkTransport host in this process speaking
/// ControllerServerConnection's messages. The server is moved to free ports, as other programs on
/// this machine may hold 2016.
/// </summary>
public class PhoneTests : GameTest
{
	class Phone
	{
		/// <summary>
		/// Conn stays -1 until a ConnectEvent arrives, which the discovery test uses as "not
		/// connected".
		/// </summary>
		public int Host, Conn = -1;
		public string Name;
		public List<string> Got = new List<string>();
		public bool Dropped;

		public Phone(string ip, int port, string name)
		{
			ConnectionConfig config = new ConnectionConfig();
			config.AddChannel(QosType.StateUpdate);
			config.AddChannel(QosType.AllCostDelivery);
			// The topology allows one connection; channel 0 is StateUpdate and channel 1 is
			// AllCostDelivery, the channel Send uses.
			Host = NetworkTransport.AddHost(new HostTopology(config, 1), port, ip);
			Name = name;
		}

		public void Poll()
		{
			int id, channel, size;
			byte error;
			byte[] buffer = new byte[1024];
			NetworkEventType e;
			while ((e = NetworkTransport.ReceiveFromHost(Host, out id, out channel, buffer, buffer.Length, out size, out error)) != NetworkEventType.Nothing)
			{
				if (e == NetworkEventType.ConnectEvent)
				{
					Conn = id;
					// Once connected the phone stops broadcasting discovery, so its broadcasts do
					// not go on during the rest of the test.
					NetworkTransport.StopBroadcastDiscovery();
					// The name message is byte 1 followed by the UTF-8 name; a null Name sends
					// nothing and leaves the phone connected but unseated.
					if (Name != null) Send(Encoding.UTF8.GetBytes("\u0001" + Name));
				}
				else if (e == NetworkEventType.DisconnectEvent) Dropped = true;
				else if (e == NetworkEventType.DataEvent) Got.Add(string.Join(" ", buffer[..size]));
			}
		}

		public void Send(params byte[] message)
		{
			byte error;
			NetworkTransport.Send(Host, Conn, 1, message, message.Length, out error);
		}
	}

	static int FreePort()
	{
		using (Socket s = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp))
		{
			// Binding to port 0 makes the operating system choose an unused UDP port, which is
			// read back before the socket is closed.
			s.Bind(new IPEndPoint(IPAddress.Loopback, 0));
			return ((IPEndPoint)s.LocalEndPoint).Port;
		}
	}

	int Serve()
	{
		NetworkControllerServer server = NetworkControllerServer.Instance;
		// The ports are set before ResetConnections, which the tests then rely on for serving on
		// them.
		server._ServerPort = FreePort();
		server._ClientPort = FreePort();
		server.ResetConnections();
		return server._ServerPort;
	}

	void Run(int frames, params Phone[] phones)
	{
		for (int i = 0; i < frames; i++)
		{
			foreach (Phone phone in phones) phone.Poll();
			StandIn.Step();
			// The 1 ms sleep gives loopback packets time to arrive between frames.
			System.Threading.Thread.Sleep(1);
		}
	}

	static Player Seat(string name)
	{
		return PlayerManager.Instance.ConnectedPlayers.Find(p => p.Name == name);
	}

	// The controllers the lobby's free seats show (the placeholder's Id is null).
	static string[] JoinList()
	{
		// The four entries are the controllers the lobby's four free seats show; ids for phones
		// are their IP addresses.
		return Enumerable.Range(0, 4).Select(i => ControllerManager.Instance.GetUnassignedController(i).Id).ToArray();
	}

	Phone Direct(int port)
	{
		byte error;
		Phone alice = new Phone("127.0.0.1", 0, "Alice");
		// Alice skips discovery and connects directly to the server port from an ephemeral port.
		NetworkTransport.Connect(alice.Host, "127.0.0.1", port, 0, out error);
		return alice;
	}

	Phone Discover(int port)
	{
		byte error;
		Phone bob = new Phone("127.0.0.2", NetworkControllerServer.Instance._ClientPort, "Bob");
		// Bob finds the server by broadcast with key 1000, version 1 and subversion 1; the
		// discovery test shows key 999 never connects.
		NetworkTransport.StartBroadcastDiscovery(bob.Host, port, 1000, 1, 1, null, 0, 1000, out error);
		return bob;
	}

	[Fact]
	public void TwoPhonesJoinThenInTheRaceOneDrivesWhileTheOtherLeaves()
	{
		Boot();
		Press(KeyCode.Return, 60);
		Press(KeyCode.Return, 60);
		int port = Serve();
		Phone bob = Discover(port);
		Run(30, bob);
		Phone alice = Direct(port);
		Run(30, alice, bob);
		Assert.True(ControllerManager.Instance.HasWifiController);
		Assert.Contains("[Name] Alice", Log.ToString());
		Assert.Contains("[Joined] Joined: Bob", Log.ToString());
		Color32 colour = Cars.Instance._UIColours[Seat("Alice")._PlayerNumber];
		// On joining, Alice receives her seat's colour and then a type 4 message whose middle byte
		// is 0 in the lobby.
		Assert.Equal(new[] { $"3 {colour.r} {colour.g} {colour.b} {colour.a}", "4 0 255" }, alice.Got);
		Assert.Equal(2, bob.Got.Count);

		// Loading the track shuts the transport down; the phones find the game again, in another
		// order, and each gets its own seat back.
		EventConfig._NumberOfLaps = 2;
		Press(KeyCode.Return, 60);
		Press(KeyCode.Return, 100);
		// After the track loads, the server is served again on new ports; Alice reconnects first
		// and Bob second, the reverse of the lobby order, and Alice's colour message is unchanged,
		// so she has her old seat.
		port = Serve();
		alice = Direct(port);
		Run(30, alice);
		bob = Discover(port);
		Run(170, alice, bob);
		Assert.Equal(new[] { $"3 {colour.r} {colour.g} {colour.b} {colour.a}", "4 1 255" }, alice.Got);
		Car car = Seat("Alice")._Car;
		Vector3 start = car.transform.position;
		Car bobsCar = Seat("Bob")._Car;
		byte error;
		// A type 2 message carries a bit mask: one bit per ControlActions value, here Left and
		// Accel, giving steering -1 and throttle 1.
		alice.Send(2, 1 << (int)ControlActions.Left | 1 << (int)ControlActions.Accel);
		NetworkTransport.Disconnect(bob.Host, bob.Conn, out error);
		Run(60, alice, bob);
		Assert.Equal(-1f, car._CarController.GetSteering());
		Assert.Equal(1f, car._CarController.GetThrottle());
		Assert.True(Vector3.Distance(start, car.transform.position) > 1f);
		Assert.Null(Seat("Bob"));
		// The car is checked with == null because Unity's destroyed objects compare equal to null.
		Assert.True(bobsCar == null);
		Assert.Contains("[Left] Left: Bob", Log.ToString());

		alice.Send(2, 1 << (int)ControlActions.Respot);
		Run(3, alice);
		Assert.Equal(Vector3.zero, car.GetComponent<Rigidbody>().velocity);

		// Finishing the race sends the finishing position (0 for the winner); the physics stand-in
		// does not follow the track, so the car is moved along it.
		TrackSpline spline = Track.Instance.ActiveTrackSpline;
		for (int f = 0; f < 400 && alice.Got.Count < 3; f++)
		{
			// The car is moved one node every 4 frames (frames 0 to 3 to node 1, 4 to 7 to node 2,
			// and so on, wrapping), until the third message arrives or 400 frames pass.
			TrackSplineNode node = spline.trackNodes[(f / 4 + 1) % spline.trackNodes.Count];
			car.transform.position = node.nodePos;
			car.transform.rotation = Quaternion.LookRotation(node.tangent);
			Run(1, alice);
		}
		Assert.Equal("4 2 0", alice.Got[2]);

		NetworkTransport.Disconnect(alice.Host, alice.Conn, out error);
		Run(5, alice);
		Assert.Null(Seat("Alice"));
	}

	[Fact]
	public void DiscoveryNeedsTheKeyAndAPhoneJoinsOnceNamed()
	{
		Boot(60);
		int port = Serve();
		byte error;
		Phone phone = new Phone("127.0.0.1", NetworkControllerServer.Instance._ClientPort, null);
		NetworkTransport.StartBroadcastDiscovery(phone.Host, port, 999, 1, 1, null, 0, 50, out error);
		Run(20, phone);
		// With the wrong key the phone never connects, so Conn stays -1.
		Assert.Equal(-1, phone.Conn);

		NetworkTransport.StopBroadcastDiscovery();
		NetworkTransport.StartBroadcastDiscovery(phone.Host, port, 1000, 1, 1, null, 0, 50, out error);
		Run(20, phone);
		Assert.NotEqual(-1, phone.Conn);
		Assert.Empty(PlayerManager.Instance.ConnectedPlayers);
		// Connected but unnamed, the phone takes no seat and receives nothing.
		Assert.Empty(phone.Got);

		// A phone that leaves before it is named leaves the join list too.
		Phone gone = new Phone("127.0.0.2", 0, null);
		NetworkTransport.Connect(gone.Host, "127.0.0.1", port, 0, out error);
		Run(20, phone, gone);
		Assert.Contains("127.0.0.2", JoinList());
		NetworkTransport.Disconnect(gone.Host, gone.Conn, out error);
		Run(5, phone, gone);
		Assert.DoesNotContain("127.0.0.2", JoinList());

		phone.Send(Encoding.UTF8.GetBytes("\u0001Carol"));
		Run(5, phone);
		Assert.NotNull(Seat("Carol"));
		// Once named, the phone is seated as Carol and receives the colour and status messages.
		Assert.Equal(2, phone.Got.Count);
	}
}
