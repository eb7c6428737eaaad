/*
 * Receives a remote device's camera frames, gyroscope readings and acceleration samples over TCP
 * and passes them to the main thread. A background thread listens on port 7654, accepts one client
 * at a time and parses tagged messages. Camera pixels go into a shared buffer under a lock and are
 * flagged; acceleration samples are queued; gyroscope properties are set directly. Update, run on
 * the main thread each frame, turns a flagged buffer into a texture and moves queued samples into
 * AccelerationEvents. Dispose closes the listener and stream, which ends the thread's blocking
 * calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;
using System.Net;
using System.Net.Sockets;
using System.IO;

public class RemoteInput : IDisposable
{
    Texture2D _texture;
    /// <summary>
    /// A copy of the latest frame's pixels for main-thread readers, replaced by a new array on each
    /// texture update.
    /// </summary>
    public Color32[] _RawWebCamTextureData;
    Vector2Int _webCamTextureSize;
    Color32[] _webCamTextureData;

    /// <summary>
    /// Guards _webCamTextureData and the update flag, which the network thread and Update share.
    /// </summary>
    readonly object _webCamTexturedDataMutex = new object();

    TcpListener _tcpListener;
    NetworkStream _networkStream;
    BinaryReader _binaryReader;
    Thread _thread;
    /// <summary>
    /// Frame number of the last texture update; DidUpdateThisFrame compares it with the current
    /// frame.
    /// </summary>
    int _lastWebcamUpdateFrame = 0;
    bool _webCamTextureUpdated = false;
    /// <summary>
    /// Volatile because it is set on the calling thread and read by the network thread's loop.
    /// </summary>
    volatile bool _disposed;

    /// <summary>
    /// Filled by the network thread and emptied by Update, each locking on the list itself.
    /// </summary>
    List<AccelerationEvent> _pendingAccelerationEvents = new List<AccelerationEvent>();

    public Texture Texture{ get { return _texture; } }
    /// <summary>
    /// CurrentIndex counts texture updates, so the name changes with each new camera frame.
    /// </summary>
    public string CurrentFrameName{ get { return CurrentIndex.ToString(); } }
    public Quaternion GyroscopeAttitude { get; private set; }
    public Vector3 GyroscopeRotationRate { get; private set; }
    public Vector3 GyroscopeRotationRateUnbiased { get; private set; }
    public Vector3 GyroscopeGravity { get; private set; }
    public AccelerationEvent[] AccelerationEvents { get; private set; }
    public bool IsConnected { get; private set; }
    public bool DidUpdateThisFrame { get{ return Time.frameCount == _lastWebcamUpdateFrame; } }
    public int CurrentIndex { get; private set; }

    public RemoteInput()
    {
        // Empty rather than null, so readers before the first Update get no events instead of
        // null.
        AccelerationEvents = new AccelerationEvent[0];

        // A device that leaves ends its stream (an IOException): its connection is closed and the
        // thread listens for the next one. The thread ends when Dispose closes the listener or stream.
        _thread = new System.Threading.Thread( () => {
            while( !_disposed ){
                try{ NetworkThread(); }
                catch( Exception e ){ if( !_disposed ) Debug.Log( "Remote input stopped: " + e.Message ); if( !( e is IOException ) ) break; }
                finally{
                    // Runs after every exit of NetworkThread, so IsConnected drops and both
                    // sockets close before the next listener is made on the same port.
                    IsConnected = false;
                    if( _tcpListener != null ) _tcpListener.Stop();
                    if( _networkStream != null ) _networkStream.Close();
                }
            }
        } );
        // A background thread does not keep the process alive on its own.
        _thread.IsBackground = true;
        _thread.Start();
    }

    public void Update()
    {
        // The flag is checked before locking, so frames with no new camera data skip the lock.
        if( _webCamTextureData != null && _webCamTextureUpdated ){

            lock( _webCamTexturedDataMutex ){
                _lastWebcamUpdateFrame = Time.frameCount;
                // The texture is remade only when the frame size changes: a steady 640x480 stream
                // keeps one texture, and a switch to 320x240 makes a new one.
                if( _texture == null || _texture.width != _webCamTextureSize.x || _texture.height != _webCamTextureSize.y ){
                    _texture = new Texture2D( _webCamTextureSize.x, _webCamTextureSize.y );
                }

                // A copy: the network thread fills _webCamTextureData in place with the next frame.
                _RawWebCamTextureData = (Color32[])_webCamTextureData.Clone();
                // Apply uploads the pixels set here to the GPU; without it the texture would not
                // show the new frame.
                _texture.SetPixels32( _webCamTextureData );
                _texture.Apply();

                // Reset update flag...
                _webCamTextureUpdated = false;

                CurrentIndex++;
            }
        }

        // Swapping the queue out under the lock puts each sample in AccelerationEvents for exactly
        // one frame; frames with no samples get an empty array.
        lock( _pendingAccelerationEvents ){
            AccelerationEvents = _pendingAccelerationEvents.ToArray();
            _pendingAccelerationEvents.Clear();
        }
    }

    void NetworkThread()
    {
        // The address to listen on is a setting: the REMOTE_INPUT_IP environment variable, else this machine.
        _tcpListener = new TcpListener( IPAddress.Parse( Environment.GetEnvironmentVariable( "REMOTE_INPUT_IP" ) ?? "127.0.0.1" ), 7654 );
        _tcpListener.Start();
        // Disposed while the listener was being made: stopped, so the port is not left bound.
        if( _disposed ) _tcpListener.Stop();

        // Blocks until a device connects. Once Dispose stops the listener, this throws an
        // exception that is not an IOException, so the thread ends.
        var tcpClient = _tcpListener.AcceptTcpClient();
        Debug.Log( "Remote input connected" );

        IsConnected = true;

        _networkStream = tcpClient.GetStream();
        // Messages follow BinaryReader's format: a length-prefixed string tag, then little-endian
        // fields.
        _binaryReader = new BinaryReader( _networkStream );

        // Loops until a read throws. A device closing its stream makes the reader throw
        // EndOfStreamException, an IOException, so the outer loop listens again.
        while( true ){

            string type = _binaryReader.ReadString();

            switch( type ){
                
                // Layout: width, height, byte count, then that many bytes of RGB at three bytes
                // per pixel.
                case "CAM":

                    int width   = _binaryReader.ReadInt32();
                    int height  = _binaryReader.ReadInt32();

                    // Read texture size and data...
                    _webCamTextureSize = new Vector2Int( width, height );

                    int dataLength  = _binaryReader.ReadInt32();
                    byte[] rawData  = _binaryReader.ReadBytes( dataLength );
                    // A device that leaves in the middle of a frame ends its stream as well.
                    if( rawData.Length < dataLength ) throw new EndOfStreamException();

                    // The pixel count comes from width times height, not from the byte count: a
                    // 4x2 frame gives 8 pixels and reads 24 bytes.
                    int numPixels = _webCamTextureSize.x * _webCamTextureSize.y;

                    lock( _webCamTexturedDataMutex ){

                        // The buffer is reused while the frame size stays the same.
                        if( _webCamTextureData == null || _webCamTextureData.Length != numPixels ){
                            _webCamTextureData = new Color32[ numPixels ];
                        }

                        // Fill out texture data...
                        for( int i = 0; i < numPixels; i++ ){
                            _webCamTextureData[ i ].r = rawData[ i * 3 ];
                            _webCamTextureData[ i ].g = rawData[ i * 3 + 1 ];
                            _webCamTextureData[ i ].b = rawData[ i * 3 + 2 ];
                            // Alpha is set to fully opaque, since the stream carries only RGB.
                            _webCamTextureData[ i ].a = 255;
                        }

                        // Flag to make main thread update it's texture
                        _webCamTextureUpdated = true;
                    }

                    break;
                // Four floats of attitude quaternion in x, y, z, w order, then three vectors of
                // three floats each (rotation rate, unbiased rotation rate and gravity), 13 floats
                // in all.
                case "GYRO":

                    float x = _binaryReader.ReadSingle();
                    float y = _binaryReader.ReadSingle();
                    float z = _binaryReader.ReadSingle();
                    float w = _binaryReader.ReadSingle();

                    GyroscopeAttitude = new Quaternion( x, y, z, w );

                    x = _binaryReader.ReadSingle();
                    y = _binaryReader.ReadSingle();
                    z = _binaryReader.ReadSingle();

                    GyroscopeRotationRate = new Vector3( x, y, z );

                    x = _binaryReader.ReadSingle();
                    y = _binaryReader.ReadSingle();
                    z = _binaryReader.ReadSingle();

                    GyroscopeRotationRateUnbiased = new Vector3( x, y, z );

                    x = _binaryReader.ReadSingle();
                    y = _binaryReader.ReadSingle();
                    z = _binaryReader.ReadSingle();

                    GyroscopeGravity = new Vector3( x, y, z );

                    break;
                // The time delta comes first, then x, y and z; each message queues one event.
                case "ACCEL":

                    float deltaTime = _binaryReader.ReadSingle();

                    x = _binaryReader.ReadSingle();
                    y = _binaryReader.ReadSingle();
                    z = _binaryReader.ReadSingle();
                    
                    Vector3 accel = new Vector3( x, y, z );

                        lock( _pendingAccelerationEvents ){
                            _pendingAccelerationEvents.Add( new AccelerationEvent{ m_Acceleration = accel, m_TimeDelta = deltaTime } );
                        }

                    break;
            }
        }
    }

    struct Vector2Int
    {
        public int x;
        public int y;

        public Vector2Int( int x, int y )
        {
            this.x = x;
            this.y = y;
        }
    }

    public Texture2D RequestTextureByName( string name )
    {
        return null;
    }

    public void Dispose()
    {
        _disposed = true;
        if( _tcpListener != null ) _tcpListener.Stop();
        if( _networkStream != null ) _networkStream.Close();
    }

    #region Structs

    /// <summary>
    /// Uses the same property names as Unity's AccelerationEvent, acceleration and deltaTime, and
    /// converts to and from a dictionary.
    /// </summary>
    public struct AccelerationEvent
    {
        public AccelerationEvent( Dictionary<string, object> data )
        {
            // Each list entry must be a boxed int or double, and both become float. The list needs
            // at least three entries, which FromArray reads.
            m_Acceleration  = Vector3Utils.FromArray( ((List<object>)data["acceleration"]).Select( v => v is int ? (int)v : (float)(double)v ).ToArray() );
            // deltaTime must be stored as a boxed double.
            m_TimeDelta    = (float)(double)data[ "deltaTime" ];
        }

        public Vector3 m_Acceleration;
        public float m_TimeDelta;

        public Vector3 acceleration{ get { return m_Acceleration; } }
        public float deltaTime{ get { return m_TimeDelta; } }

        public Dictionary<string, object> Serialize()
        {
            var serializedData      = new Dictionary<string, object>();
            // Acceleration is stored as a three-float array in x, y, z order.
            serializedData[ "acceleration" ] = m_Acceleration.ToArray();
            serializedData[ "deltaTime" ] = m_TimeDelta;

            return serializedData;
        }
    }

    #endregion
}

public static class Vector3Utils
{
        public static string BetterToString( this Vector3 value ){
            return string.Format( "{0}, {1}, {2}", value.x, value.y, value.z );
        }

    public static float[] ToArray( this Vector3 value )
    {
        return new float[]{ value.x, value.y, value.z };
    }

    /// <summary>
    /// Reads only the first three values; an array shorter than three throws.
    /// </summary>
    public static Vector3 FromArray( float[] values )
    {
        return new Vector3( values[ 0 ], values[ 1 ], values[ 2 ] );
    }

    public static Vector3 ToVector3( this Vector4 value )
    {
        // Keeps x, y and z and drops w.
        return new Vector3( value[ 0 ], value[ 1 ], value[ 2 ] );   
    }
}
