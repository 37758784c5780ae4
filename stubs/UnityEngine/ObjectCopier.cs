// Stand-in for the Unity engine's object copying (UnityEngine, behind Object.Instantiate): copies
// a GameObject tree with its components and their serialized fields (public or [SerializeField],
// not readonly, of a type the engine serializes; every field of the engine's own components, so
// widgets keep their values), references to objects inside the copied tree pointing at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class ObjectCopier
	{
		const int MaxDepth = 10;

		internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays)
		{
			if ((object)original == null || original.destroyed)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject sourceObject = original as GameObject;
			Component sourceComponent = original as Component;
			if ((object)sourceObject == null && (object)sourceComponent == null)
			{
				// An asset that is neither a GameObject nor a component gets a memberwise copy
				// here, so its lists, arrays and nested serializable objects stay shared with the
				// original; Unity copies such an asset through its serializer, which gives the
				// copy its own.
				Object asset = original.CloneAsset();
				asset.name = original.name + "(Clone)";
				return asset;
			}
			if ((object)sourceObject == null)
			{
				sourceObject = sourceComponent.gameObject;
			}
			Dictionary<Object, Object> copies = new Dictionary<Object, Object>(ReferenceComparer.Instance);
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject copy;
			EngineRuntime.assetScope++;
			try
			{
				copy = CopyTree(sourceObject, copies, pairs);
				foreach (KeyValuePair<Component, Component> pair in pairs)
				{
					CopyFields(pair.Key, pair.Value, copies);
				}
				copy.name = sourceObject.name + "(Clone)";
				if ((object)parent != null)
				{
					copy.transform.SetParent(parent, worldPositionStays);
				}
			}
			finally
			{
				EngineRuntime.assetScope--;
			}
			if ((object)parent == null || parent.gameObject.inScene)
			{
				EngineRuntime.Introduce(copy);
			}
			return (object)sourceComponent != null ? copies[sourceComponent] : copy;
		}

		static GameObject CopyTree(GameObject source, Dictionary<Object, Object> copies, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject copy = new GameObject(source.name);
			copy.activeFlag = source.activeFlag;
			copy.isPlaceholder = source.isPlaceholder;
			copies[source] = copy;
			foreach (Component component in source.Components)
			{
				Component target;
				if (component is Transform)
				{
					if (component is RectTransform)
					{
						copy.AddComponent(typeof(RectTransform));
					}
					target = copy.transform;
				}
				else
				{
					target = (Component)Activator.CreateInstance(component.GetType(), true);
					copy.Attach(target);
				}
				copies[component] = target;
				pairs.Add(new KeyValuePair<Component, Component>(component, target));
			}
			for (int i = 0; i < source.transform.childCount; i++)
			{
				GameObject child = CopyTree(source.transform.GetChild(i).gameObject, copies, pairs);
				child.transform.SetParent(copy.transform, false);
			}
			return copy;
		}

		static void CopyFields(Component source, Component target, Dictionary<Object, Object> copies)
		{
			Transform sourceTransform = source as Transform;
			if (sourceTransform != null)
			{
				Transform targetTransform = (Transform)target;
				targetTransform.localPosition = sourceTransform.localPosition;
				targetTransform.localRotation = sourceTransform.localRotation;
				targetTransform.localScale = sourceTransform.localScale;
			}
			Behaviour sourceBehaviour = source as Behaviour;
			if (sourceBehaviour != null)
			{
				((Behaviour)target).isEnabled = sourceBehaviour.isEnabled;
			}
			foreach (FieldInfo field in SerializedFields(source.GetType()))
			{
				field.SetValue(target, CloneValue(field.GetValue(source), copies, 0));
			}
		}

		/// <summary>The fields the engine keeps of a component, ScriptableObject or serializable
		/// class, below the engine's base classes.</summary>
		internal static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (Type t = type; t != null && !IsEngineBase(t); t = t.BaseType)
			{
				bool engineType = t.Namespace != null && t.Namespace.StartsWith("UnityEngine", StringComparison.Ordinal);
				foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (field.IsInitOnly || field.IsLiteral || (field.Attributes & FieldAttributes.NotSerialized) != 0 || typeof(Delegate).IsAssignableFrom(field.FieldType))
					{
						continue;
					}
					if (engineType || ((field.IsPublic || field.IsDefined(typeof(SerializeField), true)) && IsSerializable(field.FieldType)))
					{
						yield return field;
					}
				}
			}
		}

		static bool IsEngineBase(Type t)
		{
			return t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
				|| t == typeof(MonoBehaviour) || t == typeof(Transform) || t == typeof(ScriptableObject);
		}

		/// <summary>Whether the engine serializes a field of the type.</summary>
		internal static bool IsSerializable(Type type)
		{
			if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
			{
				return true;
			}
			if (type.IsArray)
			{
				// An array of an interface holds the objects of the prefab that implement it.
				return type.GetArrayRank() == 1 && (type.GetElementType().IsInterface || IsSerializable(type.GetElementType()));
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				return IsSerializable(type.GetGenericArguments()[0]);
			}
			if (type.IsInterface || type.IsAbstract || type.IsGenericTypeDefinition || typeof(Delegate).IsAssignableFrom(type))
			{
				return false;
			}
			if (type.IsValueType && type.Namespace != null && type.Namespace.StartsWith("UnityEngine", StringComparison.Ordinal))
			{
				return true;
			}
			return (type.Attributes & TypeAttributes.Serializable) != 0 && !type.IsGenericType && type.Namespace != "System" && !(type.Namespace ?? "").StartsWith("System.", StringComparison.Ordinal);
		}

		static object CloneValue(object value, Dictionary<Object, Object> copies, int depth)
		{
			// A null stays null in this stub; Unity's serializer gives a null field of a
			// serializable class, list or array a new default instance or an empty collection in
			// the copy.
			if (value == null)
			{
				return null;
			}
			Object unityObject = value as Object;
			if ((object)unityObject != null)
			{
				Object copy;
				return copies.TryGetValue(unityObject, out copy) ? copy : unityObject;
			}
			Type type = value.GetType();
			// A struct comes back as it is here, so a list, array or reference to the copied tree
			// inside it is neither copied nor redirected; Unity copies the fields of a
			// serializable struct as it does those of a class.
			if (type.IsPrimitive || type.IsEnum || value is string || type.IsValueType || depth >= MaxDepth)
			{
				return value;
			}
			Array array = value as Array;
			if (array != null)
			{
				Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
				{
					copy.SetValue(CloneValue(array.GetValue(i), copies, depth + 1), i);
				}
				return copy;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value)
				{
					list.Add(CloneValue(item, copies, depth + 1));
				}
				return list;
			}
			if (!IsSerializable(type))
			{
				return value;
			}
			object clone = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
			foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				object fieldValue = field.GetValue(value);
				field.SetValue(clone, (field.Attributes & FieldAttributes.NotSerialized) != 0 ? fieldValue : CloneValue(fieldValue, copies, depth + 1));
			}
			return clone;
		}

		/// <summary>Compares objects by reference, not by the engine's null equality.</summary>
		sealed class ReferenceComparer : IEqualityComparer<Object>
		{
			internal static readonly ReferenceComparer Instance = new ReferenceComparer();

			public bool Equals(Object a, Object b) { return ReferenceEquals(a, b); }

			public int GetHashCode(Object obj) { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(obj); }
		}
	}
}
