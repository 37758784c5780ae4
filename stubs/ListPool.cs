// Stand-in for the maker's shared library ListPool<T> (global): reuses emptied lists instead of
// making new ones.
using System.Collections.Generic;

public class ListPool<T>
{
	readonly Stack<List<T>> free = new Stack<List<T>>();
	readonly int paddingSize;

	/// <summary>Makes preAllocationSize lists up front; each list made gets paddingSize more
	/// capacity than asked for.</summary>
	public ListPool(int preAllocationSize, int paddingSize)
	{
		this.paddingSize = paddingSize;
		for (int i = 0; i < preAllocationSize; i++)
		{
			this.free.Push(new List<T>(paddingSize));
		}
	}

	/// <summary>An empty list with room for at least capacity items.</summary>
	public List<T> Get(int capacity)
	{
		List<T> list = this.free.Count > 0 ? this.free.Pop() : new List<T>(capacity + this.paddingSize);
		if (list.Capacity < capacity)
		{
			list.Capacity = capacity + this.paddingSize;
		}
		return list;
	}

	/// <summary>Empties the list and keeps it for a later Get.</summary>
	public void Release(List<T> list)
	{
		if (list == null)
		{
			return;
		}
		list.Clear();
		this.free.Push(list);
	}
}
