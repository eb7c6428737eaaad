// Stand-in for Unity's UNET low-level API (UnityEngine.Networking.NetworkTransport): hosts are UDP sockets on this machine speaking a tiny datagram protocol (see README).
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using UnityEngine.Networking.Types;

namespace UnityEngine.Networking
{
	public enum QosType { Unreliable, Reliable, StateUpdate, AllCostDelivery }

	public enum NetworkEventType { DataEvent, ConnectEvent, DisconnectEvent, Nothing, BroadcastEvent }

	public enum NetworkError { Ok, WrongHost, WrongConnection, WrongChannel, NoResources, BadMessage, Timeout, MessageToLong, WrongOperation, VersionMismatch, CRCMismatch, DNSFailure, UsageError }

	public class ConnectionConfig
	{
		public List<QosType> Channels = new List<QosType>();
		public byte AddChannel(QosType value) { Channels.Add(value); return (byte)(Channels.Count - 1); }
	}

	public class HostTopology
	{
		public ConnectionConfig DefaultConfig { get; }
		public int MaxDefaultConnections { get; }
		public HostTopology(ConnectionConfig defaultConfig, int maxDefaultConnections) { DefaultConfig = defaultConfig; MaxDefaultConnections = maxDefaultConnections; }
	}

	// Datagrams: byte 0 is the kind, ints are little-endian.
	// Connect [1][int senderConnId]; Accept [2][int receiverConnId][int senderConnId];
	// Data [3][int receiverConnId][byte channel][payload]; Disconnect [4][int receiverConnId];
	// Broadcast [5][int key][int version][int subversion][message].
	public static class NetworkTransport
	{
		const byte kConnect = 1, kAccept = 2, kData = 3, kDisconnect = 4, kBroadcast = 5;
		const int kConnectTries = 10;
		static readonly TimeSpan kRetry = TimeSpan.FromMilliseconds(500);

		class Conn { public int Id, RemoteId, Tries; public IPEndPoint End; public bool Connected; public DateTime NextTry; }

		class Host
		{
			public Socket Socket; public HostTopology Topology; public int NextId = 1;
			public Dictionary<int, Conn> Conns = new Dictionary<int, Conn>();
			public bool HasCredentials; public int Key, Version, SubVersion;
			public IPEndPoint BroadcastFrom; public byte[] BroadcastMessage = new byte[0];
		}

		static readonly List<Host> hosts = new List<Host>();
		static readonly byte[] packet = new byte[65536];
		static Host broadcaster;
		static IPEndPoint broadcastTo;
		static byte[] broadcastPacket;
		static TimeSpan broadcastInterval;
		static DateTime nextBroadcast;

		/// <summary>
		/// This does nothing; Unity's Init starts the transport library, which must happen before
		/// any host is added.
		/// </summary>
		public static void Init() { }

		public static void Shutdown()
		{
			for (int i = 0; i < hosts.Count; i++)
				RemoveHost(i);
			hosts.Clear();
		}

		public static int AddHost(HostTopology topology, int port) { return AddHost(topology, port, null); }

		public static int AddHost(HostTopology topology, int port, string ip)
		{
			Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
			try { socket.Bind(new IPEndPoint(ip == null ? IPAddress.Any : IPAddress.Parse(ip), port)); }
			catch (Exception e)
			{
				socket.Dispose();
				Debug.LogWarning("NetworkTransport: cannot bind UDP port " + port + ": " + e.Message);
				return -1;
			}
			Host host = new Host { Socket = socket, Topology = topology };
			int id = hosts.IndexOf(null);
			if (id < 0) { id = hosts.Count; hosts.Add(host); }
			else hosts[id] = host;
			return id;
		}

		public static bool RemoveHost(int hostId)
		{
			Host h = Get(hostId);
			if (h == null) return false;
			foreach (Conn c in h.Conns.Values)
				if (c.Connected) SendTo(h, c.End, Packet(kDisconnect, c.RemoteId));
			if (broadcaster == h) StopBroadcastDiscovery();
			h.Socket.Dispose();
			hosts[hostId] = null;
			return true;
		}

		public static int Connect(int hostId, string address, int port, int exceptionConnectionId, out byte error)
		{
			Host h = Get(hostId);
			IPAddress ip;
			if (h == null) { error = (byte)NetworkError.WrongHost; return 0; }
			if (!IPAddress.TryParse(address, out ip)) { error = (byte)NetworkError.DNSFailure; return 0; }
			if (h.Conns.Count >= h.Topology.MaxDefaultConnections) { error = (byte)NetworkError.NoResources; return 0; }
			Conn c = new Conn { Id = h.NextId++, End = new IPEndPoint(ip, port), Tries = 1, NextTry = DateTime.UtcNow + kRetry };
			h.Conns[c.Id] = c;
			SendTo(h, c.End, Packet(kConnect, c.Id));
			error = (byte)NetworkError.Ok;
			return c.Id;
		}

		public static bool Disconnect(int hostId, int connectionId, out byte error)
		{
			Conn c = Find(hostId, connectionId, out error);
			if (c == null) return false;
			if (c.Connected) SendTo(hosts[hostId], c.End, Packet(kDisconnect, c.RemoteId));
			hosts[hostId].Conns.Remove(connectionId);
			return true;
		}

		public static bool Send(int hostId, int connectionId, int channelId, byte[] buffer, int size, out byte error)
		{
			Conn c = Find(hostId, connectionId, out error);
			if (c == null) return false;
			if (!c.Connected) { error = (byte)NetworkError.WrongOperation; return false; }
			if (channelId < 0 || channelId >= hosts[hostId].Topology.DefaultConfig.Channels.Count) { error = (byte)NetworkError.WrongChannel; return false; }
			// The channel's QosType is never consulted: every message goes out as one
			// unacknowledged datagram, so Reliable channels may lose or reorder data here, unlike
			// Unity's.
			byte[] p = Packet(kData, c.RemoteId, 1 + size);
			p[5] = (byte)channelId;
			Buffer.BlockCopy(buffer, 0, p, 6, size);
			return SendTo(hosts[hostId], c.End, p);
		}

		// Polls the host's socket without blocking; also sends due broadcasts and connect retries.
		public static NetworkEventType ReceiveFromHost(int hostId, out int connectionId, out int channelId, byte[] buffer, int bufferSize, out int receivedSize, out byte error)
		{
			connectionId = 0; channelId = 0; receivedSize = 0; error = (byte)NetworkError.Ok;
			Host h = Get(hostId);
			if (h == null) { error = (byte)NetworkError.WrongHost; return NetworkEventType.Nothing; }
			DateTime now = DateTime.UtcNow;
			if (broadcaster == h && now >= nextBroadcast) { SendTo(h, broadcastTo, broadcastPacket); nextBroadcast = now + broadcastInterval; }
			// Only pending connects time out here; a connected peer that goes silent is never
			// dropped, whereas Unity raises a DisconnectEvent after the config's disconnect
			// timeout.
			foreach (Conn c in h.Conns.Values)
			{
				if (c.Connected || now < c.NextTry) continue;
				if (c.Tries >= kConnectTries)
				{
					h.Conns.Remove(c.Id);
					connectionId = c.Id; error = (byte)NetworkError.Timeout;
					return NetworkEventType.DisconnectEvent;
				}
				c.Tries++; c.NextTry = now + kRetry;
				SendTo(h, c.End, Packet(kConnect, c.Id));
			}
			while (h.Socket.Available > 0)
			{
				EndPoint from = new IPEndPoint(IPAddress.Any, 0);
				int n;
				try { n = h.Socket.ReceiveFrom(packet, ref from); }
				catch (SocketException) { continue; }
				IPEndPoint end = (IPEndPoint)from;
				if (n < 5) continue;
				int id = BitConverter.ToInt32(packet, 1);
				Conn c;
				switch (packet[0])
				{
					case kConnect:
						c = null;
						foreach (Conn o in h.Conns.Values)
							if (o.RemoteId == id && o.End.Equals(end)) c = o;
						if (c == null)
						{
							if (h.Conns.Count >= h.Topology.MaxDefaultConnections) continue;
							c = new Conn { Id = h.NextId++, RemoteId = id, End = end, Connected = true };
							h.Conns[c.Id] = c;
							connectionId = c.Id;
						}
						SendTo(h, end, Packet(kAccept, id, 4, c.Id));
						if (connectionId != 0) return NetworkEventType.ConnectEvent;
						break;
					case kAccept:
						if (n < 9 || !h.Conns.TryGetValue(id, out c) || c.Connected || !c.End.Equals(end)) continue;
						c.RemoteId = BitConverter.ToInt32(packet, 5);
						c.Connected = true;
						connectionId = id;
						return NetworkEventType.ConnectEvent;
					case kData:
						if (n < 6 || !Known(h, id, end)) continue;
						connectionId = id; channelId = packet[5]; receivedSize = n - 6;
						if (receivedSize > bufferSize) error = (byte)NetworkError.MessageToLong;
						else Buffer.BlockCopy(packet, 6, buffer, 0, receivedSize);
						return NetworkEventType.DataEvent;
					case kDisconnect:
						if (!Known(h, id, end)) continue;
						h.Conns.Remove(id);
						connectionId = id;
						return NetworkEventType.DisconnectEvent;
					case kBroadcast:
						if (n < 13 || !h.HasCredentials || BitConverter.ToInt32(packet, 1) != h.Key
							|| BitConverter.ToInt32(packet, 5) != h.Version || BitConverter.ToInt32(packet, 9) != h.SubVersion) continue;
						h.BroadcastFrom = end;
						h.BroadcastMessage = new byte[n - 13];
						Buffer.BlockCopy(packet, 13, h.BroadcastMessage, 0, n - 13);
						return NetworkEventType.BroadcastEvent;
				}
			}
			return NetworkEventType.Nothing;
		}

		public static bool SetBroadcastCredentials(int hostId, int key, int version, int subversion, out byte error)
		{
			Host h = Get(hostId);
			error = (byte)(h == null ? NetworkError.WrongHost : NetworkError.Ok);
			if (h == null) return false;
			h.HasCredentials = true; h.Key = key; h.Version = version; h.SubVersion = subversion;
			return true;
		}

		// Announcements go to the loopback address only (this workplace allows no other traffic).
		public static bool StartBroadcastDiscovery(int hostId, int broadcastPort, int key, int version, int subversion, byte[] buffer, int size, int timeout, out byte error)
		{
			Host h = Get(hostId);
			if (h == null) { error = (byte)NetworkError.WrongHost; return false; }
			if (broadcaster != null) { error = (byte)NetworkError.WrongOperation; return false; }
			broadcastPacket = new byte[13 + size];
			broadcastPacket[0] = kBroadcast;
			BitConverter.GetBytes(key).CopyTo(broadcastPacket, 1);
			BitConverter.GetBytes(version).CopyTo(broadcastPacket, 5);
			BitConverter.GetBytes(subversion).CopyTo(broadcastPacket, 9);
			if (size > 0) Buffer.BlockCopy(buffer, 0, broadcastPacket, 13, size);
			broadcaster = h;
			// Unity sends discovery to the network broadcast address, so peers on other machines
			// hear it; here only sockets on this machine can.
			broadcastTo = new IPEndPoint(IPAddress.Loopback, broadcastPort);
			broadcastInterval = TimeSpan.FromMilliseconds(timeout);
			nextBroadcast = DateTime.MinValue;
			error = (byte)NetworkError.Ok;
			return true;
		}

		public static void StopBroadcastDiscovery() { broadcaster = null; }


		public static void GetBroadcastConnectionInfo(int hostId, out string address, out int port, out byte error)
		{
			Host h = Get(hostId);
			address = h?.BroadcastFrom?.Address.ToString();
			port = h?.BroadcastFrom?.Port ?? 0;
			error = (byte)(address == null ? NetworkError.WrongOperation : NetworkError.Ok);
		}

		public static void GetBroadcastConnectionMessage(int hostId, byte[] buffer, int bufferSize, out int receivedSize, out byte error)
		{
			Host h = Get(hostId);
			receivedSize = 0;
			if (h == null) { error = (byte)NetworkError.WrongHost; return; }
			receivedSize = h.BroadcastMessage.Length;
			if (receivedSize > bufferSize) { error = (byte)NetworkError.MessageToLong; return; }
			Buffer.BlockCopy(h.BroadcastMessage, 0, buffer, 0, receivedSize);
			error = (byte)NetworkError.Ok;
		}

		public static void GetConnectionInfo(int hostId, int connectionId, out string address, out int port, out NetworkID network, out NodeID dstNode, out byte error)
		{
			Conn c = Find(hostId, connectionId, out error);
			address = c?.End.Address.ToString();
			port = c?.End.Port ?? 0;
			network = NetworkID.Invalid;
			dstNode = NodeID.Invalid;
		}

		static Host Get(int hostId) { return hostId >= 0 && hostId < hosts.Count ? hosts[hostId] : null; }

		static Conn Find(int hostId, int connectionId, out byte error)
		{
			Host h = Get(hostId);
			Conn c = null;
			error = (byte)(h == null ? NetworkError.WrongHost : h.Conns.TryGetValue(connectionId, out c) ? NetworkError.Ok : NetworkError.WrongConnection);
			return c;
		}

		static bool Known(Host h, int id, IPEndPoint end)
		{
			Conn c;
			return h.Conns.TryGetValue(id, out c) && c.Connected && c.End.Equals(end);
		}

		static byte[] Packet(byte kind, int connId, int extra = 0, int secondId = 0)
		{
			byte[] p = new byte[5 + extra];
			p[0] = kind;
			BitConverter.GetBytes(connId).CopyTo(p, 1);
			if (kind == kAccept) BitConverter.GetBytes(secondId).CopyTo(p, 5);
			return p;
		}

		static bool SendTo(Host h, IPEndPoint to, byte[] p)
		{
			try { h.Socket.SendTo(p, to); return true; }
			catch (SocketException) { return false; }
		}
	}
}
