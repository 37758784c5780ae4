// Stand-in for the Unity engine's native object runtime (UnityEngine): the objects in the scene,
// the script messages found by reflection (Awake, OnEnable, Start, Update, LateUpdate, OnDisable,
// OnDestroy, OnApplicationPause, OnApplicationQuit), activation, destruction at the end of the
// frame and scene loads. EngineLoop drives it once a frame.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class EngineRuntime
	{
		/// <summary>Every GameObject in the scene, in the order it entered.</summary>
		internal static readonly List<GameObject> sceneObjects = new List<GameObject>();

		/// <summary>Every script in the scene, in the order it entered.</summary>
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();

		/// <summary>The running coroutines, in the order they started.</summary>
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();

		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
		static readonly ConcurrentDictionary<string, MethodInfo> messageMethods = new ConcurrentDictionary<string, MethodInfo>();
		static string pendingScene;

		/// <summary>
		/// While above zero, new GameObjects are assets (prefabs being loaded or copies being made):
		/// outside the scene, and given no messages.
		/// </summary>
		internal static int assetScope;

		internal static void RegisterScene(string sceneName, Action build)
		{
			sceneBuilders[sceneName] = build;
		}

		/// <summary>Adds the object to the scene unless it is made as an asset.</summary>
		internal static void GameObjectCreated(GameObject go)
		{
			if (assetScope == 0)
			{
				go.inScene = true;
				sceneObjects.Add(go);
			}
		}

		/// <summary>A component was added: a script on an object in the scene is registered, and
		/// gets Awake and OnEnable at once when its object is active.</summary>
		internal static void ComponentAdded(GameObject go, Component component)
		{
			if (!go.inScene)
			{
				return;
			}
			MonoBehaviour behaviour = component as MonoBehaviour;
			if (behaviour == null)
			{
				return;
			}
			behaviours.Add(behaviour);
			if (assetScope == 0 && go.activeInHierarchy)
			{
				AwakeAndEnable(behaviour);
			}
		}

		/// <summary>Brings a tree made as an asset into the scene and activates it.</summary>
		internal static void Introduce(GameObject root)
		{
			List<GameObject> tree = new List<GameObject>();
			CollectTree(root, tree);
			foreach (GameObject go in tree)
			{
				if (go.inScene || go.destroyed)
				{
					continue;
				}
				go.inScene = true;
				sceneObjects.Add(go);
				foreach (Component component in go.Components)
				{
					MonoBehaviour behaviour = component as MonoBehaviour;
					if (behaviour != null)
					{
						behaviours.Add(behaviour);
					}
				}
			}
			if (root.activeInHierarchy)
			{
				Activate(root);
			}
		}

		/// <summary>The object and its descendants, parents before children.</summary>
		internal static void CollectTree(GameObject go, List<GameObject> tree)
		{
			tree.Add(go);
			Transform transform = go.transform;
			for (int i = 0; i < transform.childCount; i++)
			{
				CollectTree(transform.GetChild(i).gameObject, tree);
			}
		}

		/// <summary>The object's active state in the hierarchy changed from the given one.</summary>
		internal static void ActivityChanged(GameObject go, bool wasActive)
		{
			if (!go.inScene || go.destroyed || assetScope > 0)
			{
				return;
			}
			bool active = go.activeInHierarchy;
			if (active && !wasActive)
			{
				Activate(go);
			}
			else if (!active && wasActive)
			{
				Deactivate(go);
			}
		}

		/// <summary>Awake and OnEnable for the scripts of the active objects of the tree.</summary>
		static void Activate(GameObject root)
		{
			List<GameObject> tree = new List<GameObject>();
			CollectTree(root, tree);
			foreach (GameObject go in tree)
			{
				if (!go.inScene || go.destroyed || !go.activeInHierarchy)
				{
					continue;
				}
				foreach (Component component in go.Components.ToArray())
				{
					MonoBehaviour behaviour = component as MonoBehaviour;
					if (behaviour != null && go.activeInHierarchy)
					{
						AwakeAndEnable(behaviour);
					}
				}
			}
		}

		static void AwakeAndEnable(MonoBehaviour behaviour)
		{
			if (behaviour.destroyed)
			{
				return;
			}
			if (!behaviour.awoken)
			{
				behaviour.awoken = true;
				behaviour.awakening = true;
				Send(behaviour, "Awake");
				behaviour.awakening = false;
			}
			else if (behaviour.awakening)
			{
				// A component its Awake adds may bring the object in again; OnEnable waits until
				// Awake has returned, as in the engine.
				return;
			}
			if (behaviour.enabled && !behaviour.enableSent && !behaviour.destroyed && behaviour.gameObject.activeInHierarchy)
			{
				behaviour.enableSent = true;
				Send(behaviour, "OnEnable");
			}
		}

		/// <summary>OnDisable for the enabled scripts of the tree, whose coroutines stop.</summary>
		static void Deactivate(GameObject root)
		{
			List<GameObject> tree = new List<GameObject>();
			CollectTree(root, tree);
			foreach (GameObject go in tree)
			{
				foreach (Component component in go.Components.ToArray())
				{
					MonoBehaviour behaviour = component as MonoBehaviour;
					if (behaviour != null)
					{
						Disable(behaviour);
						StopCoroutines(behaviour);
					}
				}
			}
		}

		static void Disable(MonoBehaviour behaviour)
		{
			if (behaviour.enableSent)
			{
				behaviour.enableSent = false;
				Send(behaviour, "OnDisable");
			}
		}

		/// <summary>A script was switched on or off: OnEnable or OnDisable when its object is active.</summary>
		internal static void EnabledChanged(Behaviour component)
		{
			MonoBehaviour behaviour = component as MonoBehaviour;
			if (behaviour == null || behaviour.gameObject == null || !behaviour.gameObject.inScene || !behaviour.awoken || behaviour.destroyed)
			{
				return;
			}
			if (behaviour.enabled && behaviour.gameObject.activeInHierarchy)
			{
				AwakeAndEnable(behaviour);
			}
			else if (!behaviour.enabled)
			{
				Disable(behaviour);
			}
		}

		internal static void StopCoroutines(MonoBehaviour behaviour)
		{
			foreach (Coroutine coroutine in coroutines)
			{
				if (ReferenceEquals(coroutine.owner, behaviour))
				{
					coroutine.Stop();
				}
			}
		}

		/// <summary>Calls the script's message method of the name, if it has one, logging what it
		/// throws; gives back what the method returns.</summary>
		internal static object Send(MonoBehaviour behaviour, string message, params object[] args)
		{
			MethodInfo method = FindMessage(behaviour.GetType(), message, args.Length);
			if (method == null)
			{
				return null;
			}
			try
			{
				return method.Invoke(behaviour, args.Length == 0 ? null : args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
			return null;
		}

		static MethodInfo FindMessage(Type type, string message, int argCount)
		{
			string key = type.AssemblyQualifiedName + "::" + message + "/" + argCount;
			return messageMethods.GetOrAdd(key, k =>
			{
				for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					foreach (MethodInfo method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (method.Name == message && method.GetParameters().Length == argCount && !method.IsAbstract && !method.ContainsGenericParameters)
						{
							return method;
						}
					}
				}
				return null;
			});
		}

		internal static void QueueDestroy(Object obj)
		{
			if ((object)obj == null || obj.destroyed || destroyQueue.Exists(x => ReferenceEquals(x, obj)))
			{
				return;
			}
			destroyQueue.Add(obj);
		}

		/// <summary>Destroys what Destroy was given this frame.</summary>
		internal static void DestroyQueued()
		{
			while (destroyQueue.Count > 0)
			{
				Object obj = destroyQueue[0];
				destroyQueue.RemoveAt(0);
				DestroyNow(obj);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if ((object)obj == null || obj.destroyed)
			{
				return;
			}
			GameObject go = obj as GameObject;
			if (go != null)
			{
				DestroyGameObject(go);
				return;
			}
			Component component = obj as Component;
			if (component != null)
			{
				if (component is Transform)
				{
					Debug.LogError("Destroying the Transform of " + component.name + " is not permitted; destroy its GameObject instead.");
					return;
				}
				MonoBehaviour behaviour = component as MonoBehaviour;
				if (behaviour != null)
				{
					Disable(behaviour);
					StopCoroutines(behaviour);
					if (behaviour.awoken)
					{
						Send(behaviour, "OnDestroy");
					}
					RemoveReference(behaviours, behaviour);
				}
				if (component.gameObject != null)
				{
					RemoveReference(component.gameObject.Components, component);
				}
				component.destroyed = true;
				return;
			}
			obj.destroyed = true;
		}

		static void DestroyGameObject(GameObject root)
		{
			if (root.inScene && root.activeInHierarchy)
			{
				Deactivate(root);
			}
			List<GameObject> tree = new List<GameObject>();
			CollectTree(root, tree);
			foreach (GameObject go in tree)
			{
				foreach (Component component in go.Components.ToArray())
				{
					MonoBehaviour behaviour = component as MonoBehaviour;
					if (behaviour != null)
					{
						StopCoroutines(behaviour);
						if (behaviour.awoken && !behaviour.destroyed)
						{
							Send(behaviour, "OnDestroy");
						}
					}
				}
			}
			root.transform.Detach();
			foreach (GameObject go in tree)
			{
				foreach (Component component in go.Components)
				{
					MonoBehaviour behaviour = component as MonoBehaviour;
					if (behaviour != null)
					{
						RemoveReference(behaviours, behaviour);
					}
					component.destroyed = true;
				}
				RemoveReference(sceneObjects, go);
				go.destroyed = true;
			}
		}

		/// <summary>Removes the very object from the list (a destroyed object equals null and any
		/// other destroyed object, so List.Remove would not do).</summary>
		static void RemoveReference<T>(List<T> list, T item) where T : class
		{
			int index = list.FindIndex(x => ReferenceEquals(x, item));
			if (index >= 0)
			{
				list.RemoveAt(index);
			}
		}

		internal static void LoadScene(string sceneName)
		{
			pendingScene = sceneName;
		}

		/// <summary>Loads the scene asked for since the last frame: every root object not kept by
		/// DontDestroyOnLoad is destroyed, then the scene's objects are built.</summary>
		internal static void LoadPendingScene()
		{
			string sceneName = pendingScene;
			if (sceneName == null)
			{
				return;
			}
			pendingScene = null;
			foreach (GameObject go in sceneObjects.ToArray())
			{
				if (!go.destroyed && (object)go.transform.parent == null && !go.keptOnLoad)
				{
					DestroyNow(go);
				}
			}
			Action build;
			if (sceneBuilders.TryGetValue(sceneName, out build))
			{
				build();
			}
		}

		/// <summary>Start (run as a coroutine when it is one) for the enabled scripts that have not started.</summary>
		internal static void StartPending()
		{
			foreach (MonoBehaviour behaviour in behaviours.ToArray())
			{
				if (!behaviour.started && behaviour.awoken && !behaviour.destroyed && behaviour.isActiveAndEnabled)
				{
					behaviour.started = true;
					System.Collections.IEnumerator routine = Send(behaviour, "Start") as System.Collections.IEnumerator;
					if (routine != null && !behaviour.destroyed && behaviour.gameObject.activeInHierarchy)
					{
						behaviour.StartCoroutine(routine);
					}
				}
			}
		}

		/// <summary>Sends the message to every started, enabled script on an active object.</summary>
		internal static void SendToActive(string message)
		{
			foreach (MonoBehaviour behaviour in behaviours.ToArray())
			{
				if (behaviour.started && !behaviour.destroyed && behaviour.isActiveAndEnabled)
				{
					Send(behaviour, message);
				}
			}
		}

		/// <summary>Sends the message with its arguments to every script on an active object.</summary>
		internal static void SendToAll(string message, params object[] args)
		{
			foreach (MonoBehaviour behaviour in behaviours.ToArray())
			{
				if (!behaviour.destroyed && behaviour.gameObject.activeInHierarchy)
				{
					Send(behaviour, message, args);
				}
			}
		}

		/// <summary>Steps each coroutine whose wait is over.</summary>
		internal static void StepCoroutines()
		{
			foreach (Coroutine coroutine in coroutines.ToArray())
			{
				if (coroutine.IsReady)
				{
					coroutine.Step();
				}
			}
			coroutines.RemoveAll(c => c.finished);
		}

		/// <summary>Destroys everything in the scene and forgets pending work.</summary>
		internal static void Clear()
		{
			foreach (GameObject go in sceneObjects.ToArray())
			{
				if (!go.destroyed && (object)go.transform.parent == null)
				{
					DestroyNow(go);
				}
			}
			sceneObjects.Clear();
			behaviours.Clear();
			foreach (Coroutine coroutine in coroutines)
			{
				coroutine.Stop();
			}
			coroutines.Clear();
			destroyQueue.Clear();
			pendingScene = null;
			assetScope = 0;
		}
	}
}
