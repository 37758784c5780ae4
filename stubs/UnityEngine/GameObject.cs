// Stand-in for the Unity engine's GameObject (UnityEngine): a named object with components, a
// Transform in the hierarchy and an active state.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		readonly List<Component> components = new List<Component>();
		internal bool activeFlag = true;

		/// <summary>In the scene (not a loaded prefab or a copy being made): it gets messages.</summary>
		internal bool inScene;

		/// <summary>Kept through scene loads (DontDestroyOnLoad).</summary>
		internal bool keptOnLoad;

		/// <summary>A blank placeholder of an asset not written here: GetComponent adds a
		/// component it lacks (see BlankAssets).</summary>
		internal bool isPlaceholder;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			Attach(new Transform());
			EngineRuntime.GameObjectCreated(this);
		}

		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type type in components)
			{
				AddComponent(type);
			}
		}

		public Transform transform { get { return (Transform)components[0]; } }

		public GameObject gameObject { get { return this; } }

		/// <summary>The object's own active state.</summary>
		public bool activeSelf { get { return activeFlag; } }

		/// <summary>Active itself and every parent active.</summary>
		public bool activeInHierarchy
		{
			get
			{
				Transform parent = transform.parent;
				return activeFlag && ((object)parent == null || parent.gameObject.activeInHierarchy);
			}
		}

		/// <summary>Activating sends Awake and OnEnable to the scripts of the tree that become
		/// active; deactivating sends OnDisable and stops their coroutines.</summary>
		public void SetActive(bool value)
		{
			if (activeFlag == value)
			{
				return;
			}
			bool wasActive = activeInHierarchy;
			activeFlag = value;
			EngineRuntime.ActivityChanged(this, wasActive);
		}

		/// <summary>The components in the order they were added, the Transform first.</summary>
		internal List<Component> Components { get { return components; } }

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		/// <summary>Adds a component of the type, and first any component that its
		/// RequireComponent attributes name and the object lacks. A RectTransform takes the
		/// place of the plain Transform.</summary>
		public Component AddComponent(Type componentType)
		{
			if (typeof(Transform).IsAssignableFrom(componentType))
			{
				if (componentType == typeof(RectTransform) && !(transform is RectTransform))
				{
					RectTransform rectTransform = new RectTransform();
					rectTransform.owner = this;
					transform.HandOver(rectTransform);
					components[0] = rectTransform;
				}
				return transform;
			}
			foreach (RequireComponent required in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (required.m_Type0 != null && GetComponent(required.m_Type0) == null)
				{
					AddComponent(required.m_Type0);
				}
			}
			Component component = (Component)Activator.CreateInstance(componentType, true);
			Attach(component);
			EngineRuntime.ComponentAdded(this, component);
			return component;
		}

		internal void Attach(Component component)
		{
			component.owner = this;
			components.Add(component);
		}

		/// <summary>The first component of the type; a placeholder is given one it lacks.</summary>
		public Component GetComponent(Type type)
		{
			foreach (Component component in components)
			{
				if (type.IsInstanceOfType(component))
				{
					return component;
				}
			}
			if (isPlaceholder && !destroyed)
			{
				return BlankAssets.AddToPlaceholder(this, type);
			}
			return null;
		}

		public T GetComponent<T>()
		{
			foreach (Component component in components)
			{
				if (component is T)
				{
					return (T)(object)component;
				}
			}
			if (isPlaceholder && !destroyed)
			{
				return (T)(object)BlankAssets.AddToPlaceholder(this, typeof(T));
			}
			return default(T);
		}

		/// <summary>The first component of the type on this object or its active descendants,
		/// depth first.</summary>
		public T GetComponentInChildren<T>()
		{
			if (!activeInHierarchy)
			{
				return default(T);
			}
			T found = GetComponent<T>();
			if (found != null)
			{
				return found;
			}
			for (int i = 0; i < transform.childCount; i++)
			{
				found = transform.GetChild(i).gameObject.GetComponentInChildren<T>();
				if (found != null)
				{
					return found;
				}
			}
			return default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> found = new List<T>();
			CollectInChildren(found, includeInactive);
			return found.ToArray();
		}

		void CollectInChildren<T>(List<T> found, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy)
			{
				return;
			}
			foreach (Component component in components)
			{
				if (component is T)
				{
					found.Add((T)(object)component);
				}
			}
			for (int i = 0; i < transform.childCount; i++)
			{
				transform.GetChild(i).gameObject.CollectInChildren(found, includeInactive);
			}
		}

		/// <summary>The first component of the type on this object or its parents, nearest first,
		/// among the objects active in the hierarchy.</summary>
		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; (object)t != null; t = t.parent)
			{
				if (!t.gameObject.activeInHierarchy)
				{
					continue;
				}
				T found = t.gameObject.GetComponent<T>();
				if (found != null)
				{
					return found;
				}
			}
			return default(T);
		}
	}
}
