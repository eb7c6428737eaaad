/*
 * Makes sure a FabricManager exists and publishes it through the static LastLoadedFabricManager.
 * Refresh reuses a manager already placed in a scene. Otherwise it instantiates the "Audio_Mute"
 * or "Audio" prefab from Resources, depending on AudioMuteManager.CompletelyMuted. In play mode,
 * Awake subscribes Refresh to the mute callback and OnDestroy unsubscribes it. OnDestroy also
 * clears the static reference.
 */
using UnityEngine;
using Fabric;
using UnityEngine.UI;

[ExecuteInEditMode]
public class FabricSpringBoard : MonoBehaviour 
{
    /// <summary>
    /// FabricPrefabGroup reads this to load assets into the manager, so it is null once this
    /// component is destroyed.
    /// </summary>
    public static FabricManager LastLoadedFabricManager
    {
        get;
        set;
    }

    void Awake()
    {
        Refresh();

        if (Application.isPlaying)
            AudioMuteManager.StateChangedCallback += Refresh;
    }

    public void Refresh()
    {
        FabricManager existing = FabricSpringBoard.GetFabricManagerInEditor();
        Debug.Log("FabricSpringBoard::Refresh");
        // When a scene manager already exists, no prefab is loaded, so a mute change through the
        // callback keeps that same manager.
        if (existing == null)
        {
            Debug.Log("FabricSpringBoard::Refresh::Adding New");
            GameObject prefab = null;

            if (AudioMuteManager.CompletelyMuted)
            {
                prefab = Resources.Load("Audio_Mute", typeof(GameObject)) as GameObject;
                Debug.Log("FabricSpringBoard::Refresh::Adding Muted");
            }
            else
            {
                prefab = Resources.Load("Audio", typeof(GameObject)) as GameObject;
                Debug.Log("FabricSpringBoard::Refresh::Adding Normal");
            }

            // If Resources.Load finds no prefab, LastLoadedFabricManager keeps whatever value it
            // had before.
            if (prefab)
            {
                GameObject toInst = GameObject.Instantiate(prefab) as GameObject;
                LastLoadedFabricManager = toInst.GetComponent<FabricManager>();
            }
        }
        else
        {
            LastLoadedFabricManager = existing;
        }
    }

     void OnDestroy()
    {
        LastLoadedFabricManager = null;

        if (Application.isPlaying)         
            AudioMuteManager.StateChangedCallback -= Refresh;
    }


    // Returns the first FabricManager found whose object is in a scene and not hidden in the hierarchy.
    public static FabricManager GetFabricManagerInEditor()
    {
        // FindObjectsOfTypeAll also returns inactive objects and assets such as prefabs; an asset
        // has no scene.
        var objs = Resources.FindObjectsOfTypeAll(typeof(FabricManager)) as FabricManager[];

        for(int i = 0; i < objs.Length; i++)
        {            
            if (objs[i].gameObject != null
                && objs[i].gameObject.scene.IsValid()
                && objs[i].hideFlags != HideFlags.HideInHierarchy)
            {
                return objs[i];
            }
        }

      return null;
    }
}
