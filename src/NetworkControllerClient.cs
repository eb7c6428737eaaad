/*
 * Runs the discovery side of the controller link: Awake opens a transport host and starts
 * broadcasting discovery messages, and Update drains incoming transport events each frame, logging
 * the address and port of any broadcast heard. Update does nothing until AddHost has returned a
 * valid host id.
 */
using UnityEngine;
using UnityEngine.Networking;

public class NetworkControllerClient : MonoBehaviour {

    const int kMaxBroadcastMsgSize = 1024;

    byte[] msgOutBuffer;
    byte[] msgInBuffer;

    byte _importantChannel;
    byte _fastChannel;

    public int _ConnectionPort = 2016;
    public int _BroadcastPort = 47777;

    [SerializeField]
    public int _BroadcastKey = 1000;

    [SerializeField]
    public int _BroadcastVersion = 1;

    [SerializeField]
    public int _BroadcastSubVersion = 1;

    int _hostId = -1;

    static byte[] GetBytes(string str)
    {
        // Copies the UTF-16 code units as raw bytes, two per character; GetString reverses this
        // for byte arrays of even length.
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

    // Use this for initialization
    void Awake()
    {
        Initialize();
    }

    public void Initialize()
    {
        NetworkTransport.Init();
        ConnectionConfig config = new ConnectionConfig();

        // AddChannel returns ids in the order channels are added, so the fast channel is 0 and the
        // important channel is 2.
        _fastChannel = config.AddChannel(QosType.StateUpdate);
        config.AddChannel(QosType.Unreliable);
        _importantChannel = config.AddChannel(QosType.AllCostDelivery);

        // The host accepts at most 8 connections.
        HostTopology topology = new HostTopology(config, 8);

        _hostId = NetworkTransport.AddHost(topology, _ConnectionPort);

        if (_hostId == -1)
        {
            Debug.LogError("NetworkDiscovery StartAsServer - addHost failed");
        }

        byte error;

        // Broadcasts carry the key, version and subversion with no payload, are sent every 1000
        // milliseconds, and go to _BroadcastPort.
        if (!NetworkTransport.StartBroadcastDiscovery(
               _hostId,
               _BroadcastPort,
               _BroadcastKey,
               _BroadcastVersion,
               _BroadcastSubVersion,
               null,
               0,
               1000,
               out error))
        {
            Debug.LogError("NetworkDiscovery set Broadcast failed err: " + error);
        }

        msgInBuffer = new byte[kMaxBroadcastMsgSize];
    }

    // Update is called once per frame
    void Update()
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
        // Loops until the transport reports Nothing, so all events queued since the last frame are
        // handled in one Update.
        do
        {
            networkEvent = NetworkTransport.ReceiveFromHost(_hostId, out connectionId, out channelId, msgInBuffer, kMaxBroadcastMsgSize, out receivedSize, out error);
            if (networkEvent == NetworkEventType.BroadcastEvent)
            {
                // Reads the broadcast payload into msgInBuffer, which Initialize must have
                // allocated.
                NetworkTransport.GetBroadcastConnectionMessage(_hostId, msgInBuffer, kMaxBroadcastMsgSize, out receivedSize, out error);
                string senderAddr;
                int senderPort;
                NetworkTransport.GetBroadcastConnectionInfo(_hostId, out senderAddr, out senderPort, out error);
                Debug.Log("Sender:" + senderAddr + " " + senderPort);
            }
        } while (networkEvent != NetworkEventType.Nothing);
    }
}
