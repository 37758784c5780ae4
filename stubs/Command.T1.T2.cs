// Stand-in for the maker's shared library Command<T1, T2> (global): a simple event with two
// arguments; Fire calls each listener in the order they were added.
using System;
using System.Collections.Generic;

public class Command<T1, T2>
{
	readonly List<Action<T1, T2>> listeners = new List<Action<T1, T2>>();

	public void AddListener(Action<T1, T2> listener)
	{
		if (listener != null) this.listeners.Add(listener);
	}

	public void RemoveListener(Action<T1, T2> listener)
	{
		this.listeners.Remove(listener);
	}

	public void Fire(T1 arg1, T2 arg2)
	{
		foreach (Action<T1, T2> listener in this.listeners.ToArray())
		{
			listener(arg1, arg2);
		}
	}
}
