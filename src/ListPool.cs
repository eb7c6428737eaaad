using System.Collections.Generic;

/// <summary>
/// Reuses lists to save garbage; Release clears the list and takes it back.
/// </summary>
public static class ListPool<T>
{
	static readonly Stack<List<T>> _pool = new Stack<List<T>>();

	public static List<T> Get()
	{
		return (_pool.Count > 0) ? _pool.Pop() : new List<T>();
	}

	public static void Release(List<T> list)
	{
		list.Clear();
		_pool.Push(list);
	}
}
