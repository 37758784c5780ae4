// Stand-in for the maker's shared event bus library (com.torvinex.eventbus): a bus that hands each
// fired event to the listeners of its type, then passes it on to its child buses.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.torvinex.eventbus
{
	public class EventBus : IEventBus
	{
		class Listener
		{
			public Delegate Handler;
			public bool HasOwner;
			public GameObject Owner;
			public bool Removed;
		}

		readonly string name;
		readonly Dictionary<Type, List<Listener>> listeners = new Dictionary<Type, List<Listener>>();
		readonly List<IEventBus> childBuses = new List<IEventBus>();

		public EventBus() : this("EventBus")
		{
		}

		public EventBus(string name)
		{
			this.name = name;
		}

		public string Name { get { return this.name; } }

		public void AddListener<T>(Action<T> handler)
		{
			Add(handler, false, null);
		}

		public void AddListener<T>(Action<T> handler, GameObject owner)
		{
			Add(handler, true, owner);
		}

		void Add<T>(Action<T> handler, bool hasOwner, GameObject owner)
		{
			if (handler == null)
			{
				throw new ArgumentNullException("handler");
			}
			List<Listener> list;
			if (!this.listeners.TryGetValue(typeof(T), out list))
			{
				list = new List<Listener>();
				this.listeners[typeof(T)] = list;
			}
			list.Add(new Listener { Handler = handler, HasOwner = hasOwner, Owner = owner });
		}

		/// <summary>Removes the first registration of this handler for events of type T.</summary>
		public void RemoveListener<T>(Action<T> handler)
		{
			List<Listener> list;
			if (handler == null || !this.listeners.TryGetValue(typeof(T), out list))
			{
				return;
			}
			for (int i = 0; i < list.Count; i++)
			{
				if (list[i].Handler.Equals(handler))
				{
					list[i].Removed = true;
					list.RemoveAt(i);
					return;
				}
			}
		}

		/// <summary>Every event fired on this bus is fired on the child bus afterwards.</summary>
		public void AddChildBusListener(IEventBus child)
		{
			if (child == null || child == this || this.childBuses.Contains(child))
			{
				return;
			}
			this.childBuses.Add(child);
		}

		public void RemoveChildBusListener(IEventBus child)
		{
			this.childBuses.Remove(child);
		}

		public void Fire<T>(T e)
		{
			List<Listener> list;
			if (this.listeners.TryGetValue(typeof(T), out list) && list.Count > 0)
			{
				// Listeners added or removed by a handler take effect from the next event.
				Listener[] snapshot = list.ToArray();
				foreach (Listener listener in snapshot)
				{
					if (listener.Removed)
					{
						continue;
					}
					if (listener.HasOwner && listener.Owner == null)
					{
						// The owner was destroyed: the listener goes with it.
						listener.Removed = true;
						list.Remove(listener);
						continue;
					}
					try
					{
						((Action<T>)listener.Handler)(e);
					}
					catch (Exception exception)
					{
						global::Logger.ErrorCh("eventbus", this.name, "listener of", typeof(T).Name, "threw", exception);
					}
				}
			}
			foreach (IEventBus child in this.childBuses.ToArray())
			{
				child.Fire(e);
			}
		}
	}
}
