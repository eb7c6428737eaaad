using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads each referenced Resources asset once and shares it between its AssetRefs. A Sync ref loads
/// at once; an Async one loads in the background (one load at a time per named queue) and calls
/// AssetLoaded on every ref of the asset when done. The asset is dropped with its last ref.
/// </summary>
public static class ManagedAssets
{
	class Entry
	{
		public Object _Asset;
		public bool _Loading;
		public List<AssetRef> _Refs = new List<AssetRef>();
	}

	static Dictionary<ManagedAsset, Entry> _entries = new Dictionary<ManagedAsset, Entry>();
	static HashSet<string> _busyQueues = new HashSet<string>();

	public static void AddAssetRef(AssetRef assetRef)
	{
		Entry entry;
		if (_entries.TryGetValue(assetRef.ManagedAsset, out entry))
		{
			entry._Refs.Add(assetRef);
			return;
		}

		entry = new Entry();
		entry._Refs.Add(assetRef);
		_entries[assetRef.ManagedAsset] = entry;

		ManagedAsset asset = assetRef.ManagedAsset;
		if (assetRef.LoadMethod == LoadMethod.Async)
		{
			entry._Loading = true;
			DefferredCallbackManager.RunCoroutine(LoadAsync(asset, entry, assetRef.QueueName));
		}
		else
		{
			Loaded(entry, Resources.Load(asset.Path, asset.AssetType));
		}
	}

	public static void RemoveAssetRef(AssetRef assetRef)
	{
		Entry entry;
		if (_entries.TryGetValue(assetRef.ManagedAsset, out entry))
		{
			entry._Refs.Remove(assetRef);
			if (entry._Refs.Count == 0)
			{
				_entries.Remove(assetRef.ManagedAsset);
			}
		}
	}

	public static bool IsLoading(ManagedAsset asset)
	{
		Entry entry;
		return _entries.TryGetValue(asset, out entry) && entry._Loading;
	}

	public static Object GetLoadedAsset(ManagedAsset asset)
	{
		Entry entry;
		return _entries.TryGetValue(asset, out entry) ? entry._Asset : null;
	}

	static IEnumerator LoadAsync(ManagedAsset asset, Entry entry, string queueName)
	{
		bool queued = !string.IsNullOrEmpty(queueName);
		while (queued && _busyQueues.Contains(queueName))
		{
			yield return null;
		}
		if (queued)
		{
			_busyQueues.Add(queueName);
		}

		ResourceRequest request = Resources.LoadAsync(asset.Path, asset.AssetType);
		yield return request;

		if (queued)
		{
			_busyQueues.Remove(queueName);
		}
		Loaded(entry, request.asset);
	}

	static void Loaded(Entry entry, Object asset)
	{
		entry._Asset = asset;
		entry._Loading = false;
		foreach (AssetRef assetRef in entry._Refs.ToArray())
		{
			assetRef.AssetLoaded(asset);
		}
	}
}
