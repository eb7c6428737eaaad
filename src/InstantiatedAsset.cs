using UnityEngine;

/// <summary>
/// Ties an AssetRef's lifetime to this GameObject: destroying the object disposes the ref.
/// </summary>
public class InstantiatedAsset : MonoBehaviour
{
    private AssetRef _assetRef;

    /// <summary>
    /// Will automatically dispose of the assetRef when destroyed
    /// </summary>
    public void Setup( AssetRef assetRef )
    {
        _assetRef = assetRef;
    }

    private void OnDestroy()
    {
        // Null when Setup was never called.
        if( _assetRef != null ){
            _assetRef.Dispose();
        }
    }
}
