// Stand-in for the maker's shared event bus library (com.torvinex.eventbus): what a bus offers to
// those that only listen and fire.
using System;
using UnityEngine;

namespace com.torvinex.eventbus
{
	public interface IEventBus
	{
		/// <summary>Calls the handler for every event of type T fired on this bus.</summary>
		void AddListener<T>(Action<T> handler);

		/// <summary>As AddListener, until the owner is destroyed; then the handler is dropped.</summary>
		void AddListener<T>(Action<T> handler, GameObject owner);

		void RemoveListener<T>(Action<T> handler);

		/// <summary>Hands the event to each listener of type T, then to each child bus.</summary>
		void Fire<T>(T e);
	}
}
