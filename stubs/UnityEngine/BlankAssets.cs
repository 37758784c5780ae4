// Stand-in for the Unity engine's asset data (UnityEngine, behind Resources): prefabs and art are
// engine assets that are not written here, so a prefab is a blank placeholder (a GameObject
// carrying the components asked of it) or the plainest form the game ships as
// Resources/<path>.prefab.json: { "components": [...], "children": [ { "name", "components",
// "children", "active" } ] }. A component's empty serialized fields are filled as the engine
// deserializes them: arrays and lists empty, strings "", serializable classes new, art (sprites,
// textures, materials, clips, ScriptableObjects) blank; an object reference is the descendant
// named after the field (below the field's owner first), else, in a shipped prefab, null as in
// the engine, and in a placeholder a blank placeholder (a new child; an object named as a prefab
// stays an asset outside the tree; to a depth of MaxDepth). A node's "fields"
// ({ "Component": { "field": value } }) hold the values the prefab saved; a reference there names
// a GameObject of the prefab (or is a path of child names below the root, "a/b"), or is
// { "prefab": path } for another one; an array of an interface names the objects whose component
// implements it. A button's click bound to a method is its Button's
// "m_OnClick": { "m_PersistentCalls": [ { "target", "component", "method" } ] }.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	internal static class BlankAssets
	{
		const int MaxDepth = 4;

		static readonly Dictionary<string, Type> componentTypes = new Dictionary<string, Type>();

		/// <summary>A placeholder prefab named after the path's last part.</summary>
		internal static GameObject NewPlaceholder(string name)
		{
			EngineRuntime.assetScope++;
			try
			{
				GameObject go = new GameObject(name);
				go.isPlaceholder = true;
				return go;
			}
			finally
			{
				EngineRuntime.assetScope--;
			}
		}

		/// <summary>Gives the placeholder a component of the type (none for an abstract type or
		/// an interface), its fields filled; in the scene it then gets Awake and OnEnable.</summary>
		internal static Component AddToPlaceholder(GameObject go, Type type)
		{
			if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface || type.ContainsGenericParameters)
			{
				return null;
			}
			Component component;
			EngineRuntime.assetScope++;
			try
			{
				component = go.AddComponent(type);
				Fill(component, go.transform.root.gameObject, 1);
			}
			finally
			{
				EngineRuntime.assetScope--;
			}
			if (go.inScene)
			{
				EngineRuntime.Introduce(go);
			}
			return component;
		}

		/// <summary>Builds the prefab described by the JSON text.</summary>
		internal static GameObject FromJson(string name, string json)
		{
			EngineRuntime.assetScope++;
			try
			{
				List<KeyValuePair<GameObject, JObject>> saved = new List<KeyValuePair<GameObject, JObject>>();
				GameObject root = Build(name, JObject.Parse(json), saved);
				foreach (KeyValuePair<GameObject, JObject> node in saved)
				{
					ApplyFields(node.Key, node.Value, root);
				}
				foreach (Component component in root.GetComponentsInChildren<Component>(true))
				{
					Fill(component, root, 1, true);
				}
				return root;
			}
			finally
			{
				EngineRuntime.assetScope--;
			}
		}

		static GameObject Build(string name, JObject description, List<KeyValuePair<GameObject, JObject>> saved)
		{
			GameObject go = new GameObject((string)description["name"] ?? name);
			JToken active = description["active"];
			if (active != null)
			{
				go.activeFlag = (bool)active;
			}
			JArray components = description["components"] as JArray;
			if (components != null)
			{
				foreach (JToken componentName in components)
				{
					Type type = FindComponentType((string)componentName);
					if (type == null)
					{
						Debug.LogError("Prefab " + name + ": no component type " + componentName);
					}
					else if (go.GetComponent(type) == null)
					{
						go.AddComponent(type);
					}
				}
			}
			JObject fields = description["fields"] as JObject;
			if (fields != null)
			{
				saved.Add(new KeyValuePair<GameObject, JObject>(go, fields));
			}
			JArray children = description["children"] as JArray;
			if (children != null)
			{
				foreach (JToken child in children)
				{
					Build("GameObject", (JObject)child, saved).transform.SetParent(go.transform, false);
				}
			}
			return go;
		}

		/// <summary>Sets the saved field values of the node's components.</summary>
		static void ApplyFields(GameObject go, JObject fields, GameObject root)
		{
			JsonSerializer serializer = JsonSerializer.Create(new JsonSerializerSettings { ContractResolver = SerializedFieldsResolver.Instance });
			serializer.Converters.Add(new NamedObjectConverter(root));
			foreach (JProperty property in fields.Properties())
			{
				Type type = FindComponentType(property.Name);
				Component component = type != null ? go.GetComponent(type) : null;
				if (component == null)
				{
					Debug.LogError("Prefab " + root.name + ": no component " + property.Name + " on " + go.name);
					continue;
				}
				using (JsonReader reader = property.Value.CreateReader())
				{
					serializer.Populate(reader, component);
				}
			}
		}

		/// <summary>Reads a saved reference: the name of a GameObject of the prefab.</summary>
		sealed class NamedObjectConverter : JsonConverter
		{
			readonly GameObject root;

			internal NamedObjectConverter(GameObject root)
			{
				this.root = root;
			}

			public override bool CanWrite
			{
				get { return false; }
			}

			public override bool CanConvert(Type objectType)
			{
				return typeof(Object).IsAssignableFrom(objectType) || objectType.IsInterface;
			}

			public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
			{
				if (reader.TokenType == JsonToken.StartObject)
				{
					// { "prefab": path }: another prefab (or asset) the game ships.
					string path = (string)JObject.Load(reader)["prefab"];
					return path != null ? Resources.Load(path, objectType) : null;
				}
				GameObject go = reader.TokenType == JsonToken.String ? FindNamed(this.root, (string)reader.Value) : null;
				if ((object)go == null || objectType == typeof(GameObject))
				{
					return go;
				}
				return go.GetComponent(objectType);
			}

			public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
			{
				throw new NotSupportedException();
			}
		}

		/// <summary>The component type of the simple or full name, among the loaded assemblies.</summary>
		static Type FindComponentType(string typeName)
		{
			Type found;
			if (componentTypes.TryGetValue(typeName, out found))
			{
				return found;
			}
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try
				{
					types = assembly.GetTypes();
				}
				catch (ReflectionTypeLoadException e)
				{
					types = e.Types;
				}
				foreach (Type type in types)
				{
					if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
					{
						continue;
					}
					if (type.FullName == typeName)
					{
						componentTypes[typeName] = type;
						return type;
					}
					if (type.Name == typeName && found == null)
					{
						found = type;
					}
				}
			}
			if (found != null)
			{
				componentTypes[typeName] = found;
			}
			return found;
		}

		/// <summary>Fills the empty serialized fields of the object; in a shipped prefab an object
		/// reference is filled only from the object named after it.</summary>
		internal static void Fill(object target, GameObject prefabRoot, int depth, bool shipped = false)
		{
			Component owner = target as Component;
			foreach (FieldInfo field in ObjectCopier.SerializedFields(target.GetType()))
			{
				Type declaring = field.DeclaringType;
				if (declaring.Namespace != null && declaring.Namespace.StartsWith("UnityEngine", StringComparison.Ordinal))
				{
					continue;
				}
				if (field.GetValue(target) != null)
				{
					continue;
				}
				object value = Blank(field.FieldType, field.Name, owner, prefabRoot, depth, shipped);
				if (value != null)
				{
					field.SetValue(target, value);
				}
			}
		}

		static object Blank(Type type, string fieldName, Component owner, GameObject prefabRoot, int depth, bool shipped)
		{
			if (type == typeof(string))
			{
				return "";
			}
			if (type.IsArray)
			{
				return Array.CreateInstance(type.GetElementType(), 0);
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				return Activator.CreateInstance(type);
			}
			if (depth > MaxDepth)
			{
				return null;
			}
			if (typeof(Object).IsAssignableFrom(type))
			{
				return BlankObject(type, fieldName, owner, prefabRoot, depth, shipped);
			}
			if (type.IsValueType || type.IsAbstract || type.IsInterface || !ObjectCopier.IsSerializable(type))
			{
				return null;
			}
			ConstructorInfo constructor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (constructor == null)
			{
				return null;
			}
			object instance = constructor.Invoke(null);
			Fill(instance, prefabRoot, depth + 1, shipped);
			return instance;
		}

		static object BlankObject(Type type, string fieldName, Component owner, GameObject prefabRoot, int depth, bool shipped)
		{
			bool isGameObject = type == typeof(GameObject);
			bool isComponent = typeof(Component).IsAssignableFrom(type);
			if (!isGameObject && !isComponent)
			{
				if (type.IsAbstract)
				{
					return null;
				}
				Object asset = NewAsset(type, fieldName);
				if (asset != null && asset is ScriptableObject)
				{
					Fill(asset, null, depth + 1);
				}
				return asset;
			}
			if (isComponent && (type.IsAbstract || type.IsInterface))
			{
				return null;
			}
			GameObject go = null;
			bool asPrefab = fieldName.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0 || (object)owner == null || (object)prefabRoot == null;
			if (shipped || !asPrefab)
			{
				// The object named after the field: below the field's owner first, then anywhere in
				// the prefab.
				go = ((object)owner != null ? FindNamed(owner.gameObject, FieldObjectName(fieldName)) : null) ?? FindNamed(prefabRoot, FieldObjectName(fieldName));
			}
			if (shipped)
			{
				// Else an unset reference of a shipped prefab stays null, as in the engine.
				return (object)go == null || isGameObject ? go : go.GetComponent(type);
			}
			if ((object)go == null)
			{
				go = new GameObject(FieldObjectName(fieldName));
				go.isPlaceholder = true;
				if (!asPrefab)
				{
					go.transform.SetParent(owner.transform, false);
				}
			}
			if (isGameObject)
			{
				return go;
			}
			Component component = go.GetComponent(type);
			if (component == null)
			{
				component = go.AddComponent(type);
				Fill(component, asPrefab ? go : prefabRoot, depth + 1);
			}
			return component;
		}

		/// <summary>The name an object referenced by the field has: the field's name without an
		/// m_ or _ prefix, its first letter upper case.</summary>
		static string FieldObjectName(string fieldName)
		{
			string name = fieldName;
			if (name.StartsWith("<", StringComparison.Ordinal) && name.IndexOf('>') > 0)
			{
				name = name.Substring(1, name.IndexOf('>') - 1);
			}
			if (name.StartsWith("m_", StringComparison.Ordinal))
			{
				name = name.Substring(2);
			}
			name = name.TrimStart('_');
			return name.Length == 0 ? fieldName : char.ToUpperInvariant(name[0]) + name.Substring(1);
		}

		static GameObject FindNamed(GameObject root, string name)
		{
			if (name.IndexOf('/') > 0)
			{
				// A path of child names below the root ("Panel/Button").
				Transform found = root.transform.Find(name);
				return (object)found != null ? found.gameObject : null;
			}
			List<GameObject> tree = new List<GameObject>();
			EngineRuntime.CollectTree(root, tree);
			foreach (GameObject go in tree)
			{
				if (string.Equals(go.name, name, StringComparison.OrdinalIgnoreCase))
				{
					return go;
				}
			}
			return null;
		}

		/// <summary>A blank asset of the type (sprite, texture, material, clip, ScriptableObject...)
		/// named as given, made through its plainest constructor.</summary>
		internal static Object NewAsset(Type type, string name)
		{
			if (type.IsAbstract || type == typeof(Object))
			{
				return null;
			}
			ConstructorInfo best = null;
			foreach (ConstructorInfo constructor in type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				if (best == null || constructor.GetParameters().Length < best.GetParameters().Length)
				{
					best = constructor;
				}
			}
			if (best == null)
			{
				return null;
			}
			ParameterInfo[] parameters = best.GetParameters();
			object[] args = new object[parameters.Length];
			for (int i = 0; i < parameters.Length; i++)
			{
				Type parameterType = parameters[i].ParameterType;
				args[i] = parameterType.IsValueType ? Activator.CreateInstance(parameterType) : null;
			}
			Object asset = (Object)best.Invoke(args);
			asset.name = name;
			return asset;
		}
	}
}
