using UnityEngine;
using System.Collections;
using Fabric;
using System.Collections.Generic;

/// <summary>
/// Empty marker attribute for fields.
/// </summary>
public class FabricEventAttribute : PropertyAttribute{}

public class FabricPrefabGroup : MonoBehaviour {
    /// <summary>
    /// Shared by all instances and never reset, so each name suffix is unique for the session.
    /// </summary>
    private static int _uniqueNumber = 0;

    public bool _DynamicallyLoaded = false;
    public string _AudioManagerDestinationPath = "Audio_SFX";
    List<string> _audioGroupComponents = new List<string>(); // Used to un-load
    List<GameObject> _audioGroupComponentsGO = new List<GameObject>();  // Used in editor to un-load
	
	void Awake ()    
    {
       // StartCoroutine runs up to the first yield at once, so a non-dynamic group loads entirely
       // inside Awake. A dynamic one waits a frame.
       if (_DynamicallyLoaded)
            StartCoroutine(LoadAudioAssets());
       else StartCoroutine(LoadAudioAssets(false));
	}

    void OnDestroy()
    {
        UnLoadAudioAssets();
    }

    public IEnumerator LoadAudioAssets(bool delayLoading = true)
    {
        if (delayLoading)
            yield return 0;

        List<Fabric.Component> groupsToLoad = new List<Fabric.Component>();
          
        Transform trans = transform;

        // If this object has a Fabric component, only it is loaded. Otherwise only direct children
        // are checked.
        Fabric.Component audioComponent = GetComponent<Fabric.Component>();

        if (audioComponent != null)
        {
            groupsToLoad.Add(audioComponent);
        }
        else
        {

            // build our list of objects to load
            foreach (Transform child in trans)
            {
                Fabric.Component _comp = child.GetComponent<Fabric.Component>();
                if (_comp != null)
                    groupsToLoad.Add(_comp);
            }
        }

        foreach (Fabric.Component comp in groupsToLoad)
        {
            _uniqueNumber++;

            string targetpath = _AudioManagerDestinationPath; 

            // rename object so to be uniquely identifyable in the heirachy for easier overall memory profiling
            comp.name = comp.name + _uniqueNumber.ToString();

            // Needs FabricSpringBoard to have set LastLoadedFabricManager first, or this throws.
            FabricSpringBoard.LastLoadedFabricManager.LoadAsset(comp.gameObject, targetpath);

            // make the target destination based on the incoming object    
            targetpath = targetpath + "_" + comp.gameObject.name;
            // The object name already carries the suffix, since a component's name is its
            // GameObject's name, e.g. "Audio_SFX_Hit3".
            _audioGroupComponents.Add(targetpath);

            Debug.LogWarning("  Loading audio asset : " + comp.gameObject + " : " + targetpath);
        }
    }

    /// <summary>
    /// In play mode the manager can already be gone during teardown, hence the null check.
    /// </summary>
    public void UnLoadAudioAssets()
    {
        // these are grouped, cannot let the system delete the group, al will go away, lots of nullreferences
        if (Application.isEditor && !Application.isPlaying)
        {
            foreach (GameObject go in _audioGroupComponentsGO)
                go.transform.parent = this.transform;
        }
        else if (FabricManager.Instance != null)
        {
            foreach (string path in _audioGroupComponents)
                FabricManager.Instance.UnloadAsset(path, false);
        }
    }
}
