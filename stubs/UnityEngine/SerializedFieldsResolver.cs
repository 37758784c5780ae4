// Stand-in for the Unity engine's serializer (UnityEngine), as Newtonsoft.Json reads an asset's
// JSON: an object's members are the fields the engine serializes (public or [SerializeField]).
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	internal sealed class SerializedFieldsResolver : DefaultContractResolver
	{
		internal static readonly SerializedFieldsResolver Instance = new SerializedFieldsResolver();

		protected override List<MemberInfo> GetSerializableMembers(Type objectType)
		{
			return new List<MemberInfo>(ObjectCopier.SerializedFields(objectType));
		}

		protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
		{
			JsonProperty property = base.CreateProperty(member, memberSerialization);
			property.Readable = true;
			property.Writable = true;
			return property;
		}
	}
}
