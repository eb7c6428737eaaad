/*
 * Wraps one asset, loaded by path, so callers can ask for it and be called back once it is ready.
 * The constructor registers each new reference with ManagedAssets and then asks it whether that
 * asset is still loading. WhenLoaded either runs the callback at once with the asset ManagedAssets
 * already holds, or queues it until AssetLoaded hands over the loaded object. Dispose blocks
 * further requests, drops queued callbacks and unregisters the reference.
 */
using System;

using UnityEngine;

/// <summary>
/// The base class has no type parameter, so one collection can hold references of any asset type;
/// AssetLoaded takes a plain UnityEngine.Object and each subclass casts it.
/// </summary>
public abstract class AssetRef : IDisposable
{
    public ManagedAsset ManagedAsset{ get; protected set; }
    public LoadMethod LoadMethod{ get; protected set; }
    public abstract string Name{ get; }
    public string QueueName{ get; protected set; }

    public abstract void AssetLoaded( UnityEngine.Object asset );
    public abstract void Dispose();
}

/// <summary>
/// Only use this approach if asset manager does not have paths to them
/// </summary>
public class AssetRef<AssetType> : AssetRef where AssetType : UnityEngine.Object
{
    private bool _disposed;
    private string _name;

    /// <summary>
    /// Starts as a do-nothing delegate, so invoking it with no callbacks attached never meets null;
    /// WhenLoaded chains onto it with +=.
    /// </summary>
    private Action<AssetType> _loadedCallbacks = a => { return; };

    public AssetRef( string path, LoadMethod loadMethod, string name, string queueName = "" )
    {
        Type assetType = typeof( AssetType );

        // Only textures (any Texture subclass), audio clips, meshes and text assets pass; any
        // other type throws before anything is registered.
        if( !typeof( Texture ).IsAssignableFrom( assetType ) && assetType != typeof( AudioClip ) && assetType != typeof( Mesh ) && assetType != typeof( TextAsset ) ){
            throw new InvalidOperationException( "AssetRefs can only be used on individual assets not "+ assetType );
        }

        if( string.IsNullOrEmpty( path ) ){
            throw new InvalidOperationException( "Path for AssetRef can't be null" );
        }

        QueueName = queueName;
        _name = name;

        ManagedAsset = new ManagedAsset<AssetType>( path );
        LoadMethod = loadMethod;

        // Registration comes last, so a reference that failed either check is never registered.
        ManagedAssets.AddAssetRef( this );
    }

    public bool IsLoading{ get{ return ManagedAssets.IsLoading( ManagedAsset ); } }

    ~AssetRef()
    {
    }

    public void WhenLoaded( Action<AssetType> whenLoadedMethod )
    {
        if( _disposed ){
            throw new InvalidOperationException( "AssetRef has been disposed of" );
        }

        // When nothing is loading, the callback runs inside this call, with the asset from
        // ManagedAssets cast to AssetType.
        if( !IsLoading ){
            UnityEngine.Object loadedAsset = ManagedAssets.GetLoadedAsset( ManagedAsset );
            whenLoadedMethod( (AssetType)loadedAsset );
        }
        else{
            _loadedCallbacks += whenLoadedMethod;
        }
    }

    public override string Name{ get{ return _name; } }
    public override void AssetLoaded( UnityEngine.Object asset )
    {
        // The chain is swapped for a do-nothing delegate before it runs, so each queued callback
        // runs once. A callback that calls WhenLoaded again while still loading chains onto the
        // fresh delegate, not the one being run.
        Action<AssetType> cashedLoadedCallbacks = _loadedCallbacks;
        _loadedCallbacks = a => { return; };
        cashedLoadedCallbacks( (AssetType)asset );
    }

    public override void Dispose()
    {
        // After this, WhenLoaded throws and a later AssetLoaded calls nothing.
        _disposed = true;

        _loadedCallbacks = a => { return; };

        ManagedAssets.RemoveAssetRef( this );
    }

    public override string ToString()
    {
        return string.Format( "{0}: {1}", ManagedAsset, Name );
    }
}
