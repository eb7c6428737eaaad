using System;

/// <summary>
/// Names a Resources asset by path and type; two with the same path and type are the same asset.
/// </summary>
public abstract class ManagedAsset
{
	public string Path { get; private set; }
	public Type AssetType { get; private set; }

	protected ManagedAsset(string path, Type assetType)
	{
		Path = path;
		AssetType = assetType;
	}

	public override bool Equals(object obj)
	{
		ManagedAsset other = obj as ManagedAsset;
		return other != null && other.Path == Path && other.AssetType == AssetType;
	}

	public override int GetHashCode()
	{
		return Path.GetHashCode() ^ AssetType.GetHashCode();
	}

	public override string ToString()
	{
		return Path;
	}
}

public class ManagedAsset<T> : ManagedAsset where T : UnityEngine.Object
{
	public ManagedAsset(string path)
		: base(path, typeof(T))
	{
	}
}
