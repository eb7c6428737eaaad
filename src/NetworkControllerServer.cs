/*
 * Accepts controller connections: Initialize restarts the transport, opens a host on _ServerPort
 * and sets matching broadcast credentials. FixedUpdate drains transport events; a broadcast from a
 * new address makes the server connect back to that address on _ClientPort, connect and disconnect
 * events add or remove entries in _activeConnections and raise On_ConnectionsChanged, and data
 * events go to the matching connection. UpdateGameState and SendMessage push data out to
 * controllers.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Networking.Types;

public class NetworkControllerServer : SceneSingleton<NetworkControllerServer> 
{
    /// <summary>
    /// isConnect is true for a connection that has just been established and false for one that has
    /// dropped.
    /// </summary>
    public delegate void controllerConnectionsChangedHandler(bool isConnect, string ipAddr, ControllerServerConnection serverConnection);
    public event controllerConnectionsChangedHandler On_ConnectionsChanged;

    const int kMaxBroadcastMsgSize = 1024;

    byte[] _receiveBuffer;
    HostTopology _defaultTopology;

    byte _importantChannel;
    byte _fastChannel;

    public int _ServerPort = 2016;
    public int _ClientPort = 2015;

    [SerializeField]
    public int _BroadcastKey = 1000;

    [SerializeField]
    public int _BroadcastVersion = 1;

    [SerializeField]
    public int _BroadcastSubVersion = 1;

    int _hostId = -1;

    /// <summary>
    /// Keyed by transport connection id; an entry is added when an outgoing connect starts and
    /// again when the connect event arrives.
    /// </summary>
    Dictionary<int, ControllerServerConnection> _activeConnections = new Dictionary<int, ControllerServerConnection>();

    /// <summary>
    /// Strings travel as raw UTF-16 code units, two bytes per character.
    /// </summary>
    static byte[] GetBytes(string str)
    {
        byte[] bytes = new byte[str.Length * sizeof(char)];
        System.Buffer.BlockCopy(str.ToCharArray(), 0, bytes, 0, bytes.Length);
        return bytes;
    }

    static string GetString(byte[] bytes)
    {
        char[] chars = new char[bytes.Length / sizeof(char)];
        System.Buffer.BlockCopy(bytes, 0, chars, 0, bytes.Length);
        return new string(chars);
    }

    public void Initialize()
    {
        // Shutting down first discards any host from an earlier call, so Initialize can be called
        // again.
        NetworkTransport.Shutdown();
        NetworkTransport.Init();

        ConnectionConfig config = new ConnectionConfig();

        _fastChannel = config.AddChannel(QosType.StateUpdate);
        _importantChannel = config.AddChannel(QosType.AllCostDelivery);

        // Kept for ResetConnections, which reuses it, so Initialize must run before a reset.
        _defaultTopology = new HostTopology(config, 8);


        _hostId = NetworkTransport.AddHost(_defaultTopology, _ServerPort);

        if (_hostId == -1)
        {
            Debug.LogError("NetworkDiscovery StartAsServer - addHost failed");
        }

        byte error;
        // Only broadcasts whose key, version and subversion match these values are delivered as
        // broadcast events.
        NetworkTransport.SetBroadcastCredentials(
            _hostId,
            _BroadcastKey,
            _BroadcastVersion,
            _BroadcastSubVersion,
            out error
            );

        if (error != (byte)NetworkError.Ok)
        {
            Debug.LogError("NetworkDiscovery set Broadcast failed err: " + error);
        }

        Debug.Log("Started server");

        _receiveBuffer = new byte[kMaxBroadcastMsgSize];
    }

    public void ResetConnections()
    {
        // Restarting the transport drops every connection, so the dictionary is cleared to match;
        // the dropped connections get no Disconnect call and no On_ConnectionsChanged event.
        NetworkTransport.Shutdown();
        _activeConnections.Clear();
        NetworkTransport.Init();

        _hostId = NetworkTransport.AddHost(_defaultTopology, _ServerPort);


        if (_hostId == -1)
        {
            Debug.LogError("NetworkDiscovery StartAsServer - addHost failed");
        }

        byte error;
        NetworkTransport.SetBroadcastCredentials(
            _hostId,
            _BroadcastKey,
            _BroadcastVersion,
            _BroadcastSubVersion,
            out error
            );

        if (error != (byte)NetworkError.Ok)
        {
            Debug.LogError("NetworkDiscovery set Broadcast failed err: " + error);
        }
    }

    /// <summary>
    /// Runs on each physics step and loops until ReceiveFromHost returns Nothing, so every queued
    /// event is handled in one call.
    /// </summary>
    void FixedUpdate()
    {   
        if (_hostId == -1)
        {
            return;
        }

        int connectionId;
        int channelId;
        int receivedSize;
        byte error;

        NetworkEventType networkEvent = NetworkEventType.Nothing;
        do
        {
            networkEvent = NetworkTransport.ReceiveFromHost(_hostId, out connectionId, out channelId, _receiveBuffer, kMaxBroadcastMsgSize, out receivedSize, out error);

            switch(networkEvent)
            {
                case (NetworkEventType.BroadcastEvent):
                    BroadcastReceived();
                break;

                case (NetworkEventType.ConnectEvent):
                    Debug.Log ("Connect Event");
                    int port;
                    string IPAddr;
                    NetworkID network;
                    NodeID dstNode;

                    NetworkTransport.GetConnectionInfo(_hostId, connectionId, out IPAddr, out port, out network, out dstNode, out error);
                    // A new connection object is built from the transport's address and port and
                    // replaces whatever entry BroadcastReceived stored under the same id.
                    ControllerServerConnection controllerServerConnection = new ControllerServerConnection(_hostId, IPAddr, port);

                    _activeConnections[connectionId] = controllerServerConnection;
                    controllerServerConnection.ConnectionEstablished(connectionId);
                    On_ConnectionsChanged(true, controllerServerConnection.IPAddr, controllerServerConnection);                    
                break;
                case (NetworkEventType.DisconnectEvent) :
                    // Disconnects for unknown ids are ignored; a known connection is closed and
                    // reported before its entry is removed.
                    if (_activeConnections.ContainsKey(connectionId))
                    {
                        ControllerServerConnection connection = _activeConnections[connectionId];
                        connection.Disconnect();
                        On_ConnectionsChanged(false, connection.IPAddr, connection);
                        _activeConnections.Remove(connectionId);
                    }
                break;
                case (NetworkEventType.DataEvent):
                    if(_activeConnections.ContainsKey(connectionId))
                    {
                        // Passes receivedSize because _receiveBuffer is reused and may hold bytes
                        // from earlier messages past that length.
                        _activeConnections[connectionId].ReceivedData(_receiveBuffer, receivedSize);
                    }
     
                break;
            }
        } while (networkEvent != NetworkEventType.Nothing);
    }

    void BroadcastReceived()
    {
        byte error;
        string ipaddr;
        int port;
        NetworkTransport.GetBroadcastConnectionInfo(_hostId, out ipaddr, out port, out error);

        Debug.Log(Time.frameCount + " Received broadcast on: " + ipaddr + " " + port);

        //Search through the active connections.
        foreach(KeyValuePair<int, ControllerServerConnection> kvp in _activeConnections)
        {
            // Matching is by IP address only, so one controller host gets one connection whatever
            // port it broadcasts from.
            if (kvp.Value.IPAddr == ipaddr)
            {
                Debug.Log("Connection already started");
                return;
            }            
        }      
        // if we reach here, our connection has not been started yet, so we attempt to connect to the sender
        
        if (_activeConnections.Count >= MaxConnections)
        {
            // if we are already connected to the maximum allocated amount of players, 
            // don't open a new connection, so just return 
            return;
        }

        // The connection targets _ClientPort on the sender, not the port the broadcast came from.
        ControllerServerConnection newControllerServerConnection = new ControllerServerConnection(_hostId, ipaddr, _ClientPort);

        int newConnectionId = newControllerServerConnection.Connect();

        // When Connect returns -1 nothing is stored, so the next broadcast from that address tries
        // again.
        if (newConnectionId != -1)
        {
            Debug.Log("Connection started waiting for connection confirmation");
            _activeConnections[newConnectionId] = newControllerServerConnection;
        }
        else
        {
            Debug.Log("Failed to start connection to " + ipaddr);
        }
    }

    int MaxConnections
    {
        get
        {
            // Example: with ReplaceRemote false, the seventh connection fills the limit and
            // further broadcasts are ignored; pending connections count toward it too.
            return (RemoteToggle.ReplaceRemote) ? 8 : 7;
        }
    }

    public void UpdateGameState()
    {
        foreach (KeyValuePair<int, ControllerServerConnection> kvp in _activeConnections)
        {
            // Pending connections receive this as well as confirmed ones, since both are in the
            // dictionary.
            kvp.Value.SendGameState(EventConfig._GameState, -1);
        }

    }

    public void SendMessage(int connectionId, byte [] message)
    {
        byte error;
        // The whole array is sent on the all-cost-delivery channel, so delivery is retried until
        // acknowledged.
        NetworkTransport.Send(_hostId, connectionId, _importantChannel, message, message.Length, out error);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Shutting the transport down here also closes every host and connection this object
        // opened.
        NetworkTransport.Shutdown();
    }
}
