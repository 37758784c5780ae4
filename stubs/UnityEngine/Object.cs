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
		/// components and their serialized fields.</summary>
		public static T Instantiate<T>(T original) where T : Object
		{
			throw new NotImplementedException();
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			throw new NotImplementedException();
		}

		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
		{
			throw new NotImplementedException();
		}

		/// <summary>Destroys the object at the end of the frame.</summary>
		public static void Destroy(Object obj)
		{
			throw new NotImplementedException();
		}

		[Obsolete("use Object.Destroy instead.")]
		public static void DestroyObject(Object obj)
		{
			Destroy(obj);
		}

		public static void DestroyImmediate(Object obj)
		{
			throw new NotImplementedException();
		}

		/// <summary>Keeps the object's root through scene loads.</summary>
		public static void DontDestroyOnLoad(Object target)
		{
			throw new NotImplementedException();
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			throw new NotImplementedException();
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			throw new NotImplementedException();
		}
	}
}
