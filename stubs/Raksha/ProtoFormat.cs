// Stand-in for the maker's config store's wire format (Raksha): items are written as JSON text
// (UTF-8) with Newtonsoft.Json instead of the store's binary format.
using System;
using System.Text;
using Newtonsoft.Json;

namespace Raksha
{
	public static class ProtoFormat
	{
		static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
		{
			NullValueHandling = NullValueHandling.Ignore,
			MissingMemberHandling = MissingMemberHandling.Ignore,
		};

		/// <summary>Writes the item as JSON bytes.</summary>
		public static byte[] Serialize(object item)
		{
			return Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(item, Settings));
		}

		/// <summary>Reads JSON bytes into a new item of the given type; null bytes give null.</summary>
		public static object Deserialize(byte[] bytes, Type type)
		{
			if (bytes == null)
			{
				return null;
			}
			return JsonConvert.DeserializeObject(Encoding.UTF8.GetString(bytes), type, Settings);
		}
	}
}
