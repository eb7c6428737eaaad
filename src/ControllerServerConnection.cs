// Phone controller messages (one NetworkTransport message each; the first byte is the type):
//   phone -> game: 1 = name (UTF-8 text in the rest), 2 = controls (one byte, bit i set while
//                  ControlActions i is held: Left 1, Right 2, Accel 4, Brake 8, Respot 16)
//   game -> phone: 3 = colour (r, g, b, a bytes), 4 = game state (GameState byte, then the
//                  finishing position as a signed byte, -1 for none)
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// The game's end of the connection to one phone controller app.
/// </summary>
public class ControllerServerConnection
{
	const byte kNameMessage = 1;
	const byte kControlsMessage = 2;
	const byte kColourMessage = 3;
	const byte kGameStateMessage = 4;

	int _hostId;
	int _port;
	int _connectionId = -1;
	bool _established;
	byte _controls;

	public ControllerServerConnection(int hostId, string ip, int port)
	{
		_hostId = hostId;
		IPAddr = ip;
		_port = port;
	}

	public string IPAddr { get; private set; }

	/// <summary>
	/// Null until the app sends its player name.
	/// </summary>
	public string Name { get; private set; }

	/// <summary>
	/// Starts connecting to the app; returns the connection id, or -1 when it cannot start.
	/// </summary>
	public int Connect()
	{
		byte error;
		int connectionId = NetworkTransport.Connect(_hostId, IPAddr, _port, 0, out error);
		if (error != (byte)NetworkError.Ok)
		{
			return -1;
		}
		_connectionId = connectionId;
		return _connectionId;
	}

	public void ConnectionEstablished(int connectionId)
	{
		_connectionId = connectionId;
		_established = true;
	}

	public void Disconnect()
	{
		if (_connectionId != -1)
		{
			byte error;
			NetworkTransport.Disconnect(_hostId, _connectionId, out error);
		}
		_established = false;
		_controls = 0;
	}

	/// <summary>
	/// data is the server's receive buffer, reused for the next message, so only the first size
	/// bytes are read and nothing keeps the array.
	/// </summary>
	public void ReceivedData(byte[] data, int size)
	{
		if (size < 1)
		{
			return;
		}
		switch (data[0])
		{
		case kNameMessage:
			Name = Encoding.UTF8.GetString(data, 1, size - 1);
			break;
		case kControlsMessage:
			if (size > 1)
			{
				_controls = data[1];
			}
			break;
		}
	}

	public bool GetControl(ControlActions action)
	{
		return (_controls & (1 << (int)action)) != 0;
	}

	public void SendColour(Color32 colour)
	{
		Send(new byte[] { kColourMessage, colour.r, colour.g, colour.b, colour.a });
	}

	public void SendGameState(GameState gameState, int position)
	{
		Send(new byte[] { kGameStateMessage, (byte)gameState, (byte)(sbyte)position });
	}

	void Send(byte[] message)
	{
		// A connection still waiting for the app's confirmation cannot send yet.
		if (_established)
		{
			NetworkControllerServer.Instance.SendMessage(_connectionId, message);
		}
	}
}
