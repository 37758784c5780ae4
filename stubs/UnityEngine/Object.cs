// Stand-in for the Unity engine's Object (UnityEngine): the base of every engine object. A
// destroyed object compares equal to null, as in the engine.
using System;

namespace UnityEngine
{
	public class Object
	{
		string objectName;
		internal bool destroyed;

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		public HideFlags hideFlags { get; set; }

		public override string ToString() { return name + " (" + GetType().Name + ")"; }
		public override bool Equals(object other) { return CompareBaseObjects(this, other as Object); }
		public override int GetHashCode() { return base.GetHashCode(); }

		static bool CompareBaseObjects(Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed;
			bool bNull = (object)b == null || b.destroyed;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator ==(Object a, Object b) { return CompareBaseObjects(a, b); }
		public static bool operator !=(Object a, Object b) { return !CompareBaseObjects(a, b); }
		public static implicit operator bool(Object exists) { return !CompareBaseObjects(exists, null); }

		/// <summary>A copy of the object: of a GameObject or component, its whole object with the
		/// components and their serialized fields, references inside the copied tree pointing at
		/// the copies. The copy enters the scene (Awake and OnEnable when active).</summary>
		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)ObjectCopier.Instantiate(original, null, true);
		}

		/// <summary>A copy placed under the parent, keeping its local position.</summary>
		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			return (T)ObjectCopier.Instantiate(original, parent, false);
		}

		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
		{
			return (T)ObjectCopier.Instantiate(original, parent, worldPositionStays);
		}

		/// <summary>Destroys the object at the end of the frame.</summary>
		public static void Destroy(Object obj)
		{
			EngineRuntime.QueueDestroy(obj);
		}

		[Obsolete("use Object.Destroy instead.")]
		public static void DestroyObject(Object obj)
		{
			Destroy(obj);
		}

		public static void DestroyImmediate(Object obj)
		{
			EngineRuntime.DestroyNow(obj);
		}

		/// <summary>Keeps the object's root through scene loads.</summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if ((object)go == null && target is Component)
			{
				go = ((Component)target).gameObject;
			}
			if ((object)go == null)
			{
				return;
			}
			if ((object)go.transform.parent != null)
			{
				Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
				return;
			}
			go.keptOnLoad = true;
		}

		/// <summary>The first object of the type in the scene, among the active objects.</summary>
		public static T FindObjectOfType<T>() where T : Object
		{
			T[] found = FindObjectsOfType<T>();
			return found.Length > 0 ? found[0] : null;
		}

		/// <summary>The objects of the type in the scene, among the active objects.</summary>
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			System.Collections.Generic.List<T> found = new System.Collections.Generic.List<T>();
			foreach (GameObject go in EngineRuntime.sceneObjects)
			{
				if (go.destroyed || !go.activeInHierarchy)
				{
					continue;
				}
				if (go is T)
				{
					found.Add((T)(Object)go);
					continue;
				}
				foreach (Component component in go.Components)
				{
					if (component is T)
					{
						found.Add((T)(Object)component);
					}
				}
			}
			return found.ToArray();
		}

		/// <summary>A shallow copy of an asset that is not a GameObject or component.</summary>
		internal Object CloneAsset()
		{
			Object copy = (Object)MemberwiseClone();
			copy.destroyed = false;
			return copy;
		}
	}
}
