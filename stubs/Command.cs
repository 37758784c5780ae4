// Stand-in for the maker's shared library Command (global): a simple event without arguments;
// Fire calls each listener in the order they were added.
using System;
using System.Collections.Generic;

public class Command
{
	readonly List<Action> listeners = new List<Action>();

	public void AddListener(Action listener)
	{
		if (listener != null) this.listeners.Add(listener);
	}

	public void RemoveListener(Action listener)
	{
		this.listeners.Remove(listener);
	}

	public void Fire()
	{
		// Listeners added or removed by a listener take effect from the next Fire.
		foreach (Action listener in this.listeners.ToArray())
		{
			listener();
		}
	}
}
