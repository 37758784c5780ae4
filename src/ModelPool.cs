using System;
using System.Collections.Generic;

/// <summary>
/// Keeps released race models and controllers for reuse. Each object handed out gets a fresh
/// InstanceId from the id source, so an id is never seen twice even when the object is reused.
/// </summary>
public class ModelPool<T> where T : class, IPoolableModel, new()
{
	private readonly Stack<T> free;
	private readonly Func<uint> nextId;

	public ModelPool(int capacity, Func<uint> nextId)
	{
		this.free = new Stack<T>(capacity);
		this.nextId = nextId;
	}

	/// <summary>
	/// A released object if there is one, otherwise a new one.
	/// </summary>
	public T GetOrCreate()
	{
		T item = free.Count > 0 ? free.Pop() : new T();
		item.InstanceId = nextId();
		return item;
	}

	/// <summary>
	/// Resets the object and keeps it for reuse. Null, or an object already released, is ignored.
	/// </summary>
	public void Release(T item)
	{
		if (item == null || free.Contains(item))
		{
			return;
		}

		item.PoolReset();
		free.Push(item);
	}
}
