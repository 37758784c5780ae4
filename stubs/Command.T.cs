// Stand-in for the maker's shared library Command<T> (global): a simple event with one argument;
// Fire calls each listener in the order they were added.
using System;
using System.Collections.Generic;

public class Command<T>
{
	readonly List<Action<T>> listeners = new List<Action<T>>();

	public void AddListener(Action<T> listener)
	{
		if (listener != null) this.listeners.Add(listener);
	}

	public void RemoveListener(Action<T> listener)
	{
		this.listeners.Remove(listener);
	}

	/// <summary>Whether this listener is added.</summary>
	public bool HasTrigger(Action<T> listener)
	{
		return this.listeners.Contains(listener);
	}

	public void ClearListeners()
	{
		this.listeners.Clear();
	}

	public void Fire(T arg)
	{
		// Listeners added or removed by a listener take effect from the next Fire.
		foreach (Action<T> listener in this.listeners.ToArray())
		{
			listener(arg);
		}
	}
}
