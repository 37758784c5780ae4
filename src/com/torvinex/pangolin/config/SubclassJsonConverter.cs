using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// Reads and writes an entry of a base class whose lists hold subclasses (rewards,
	/// requirements): the JSON object names its class in "$type" ("CurrencyReward"), looked up among
	/// the game's subclasses of the declared type; with no "$type" the entry is of the declared type.
	/// </summary>
	public class SubclassJsonConverter : JsonConverter
	{
		private const string TypeProperty = "$type";

		private static readonly Dictionary<string, Type> typesByName = new Dictionary<string, Type>();

		public override bool CanConvert(Type objectType)
		{
			return true;
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			if (reader.TokenType == JsonToken.Null)
			{
				return null;
			}

			JObject json = JObject.Load(reader);
			Type type = objectType;
			JToken typeName = json[TypeProperty];
			if (typeName != null)
			{
				type = FindSubclass(objectType, typeName.ToString());
				json.Remove(TypeProperty);
			}

			// Populate fills the entry's own members without coming back here for the entry itself.
			object entry = Activator.CreateInstance(type);
			using (JsonReader entryReader = json.CreateReader())
			{
				serializer.Populate(entryReader, entry);
			}
			return entry;
		}

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			JsonObjectContract contract = (JsonObjectContract)serializer.ContractResolver.ResolveContract(value.GetType());
			writer.WriteStartObject();
			writer.WritePropertyName(TypeProperty);
			writer.WriteValue(value.GetType().Name);
			foreach (JsonProperty property in contract.Properties)
			{
				if (property.Ignored || !property.Readable)
				{
					continue;
				}
				object member = property.ValueProvider.GetValue(value);
				if (member == null && serializer.NullValueHandling == NullValueHandling.Ignore)
				{
					continue;
				}
				writer.WritePropertyName(property.PropertyName);
				serializer.Serialize(writer, member);
			}
			writer.WriteEndObject();
		}

		private static Type FindSubclass(Type baseType, string name)
		{
			string key = baseType.FullName + "/" + name;
			Type found;
			lock (typesByName)
			{
				if (!typesByName.TryGetValue(key, out found))
				{
					foreach (Type type in baseType.Assembly.GetTypes())
					{
						if (type.Name == name && baseType.IsAssignableFrom(type) && !type.IsAbstract)
						{
							found = type;
							break;
						}
					}
					if (found == null)
					{
						throw new JsonSerializationException("No subclass " + name + " of " + baseType.FullName);
					}
					typesByName[key] = found;
				}
			}
			return found;
		}
	}
}
