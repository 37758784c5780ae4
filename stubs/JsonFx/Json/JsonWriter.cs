// Stand-in for the JsonFx library's JsonWriter (JsonFx.Json): its work is handed on to Newtonsoft.Json.
using Newtonsoft.Json;

namespace JsonFx.Json
{
	public class JsonWriter
	{
		public static string Serialize(object value)
		{
			return Serialize(value, new JsonWriterSettings());
		}

		public static string Serialize(object value, JsonWriterSettings settings)
		{
			return JsonConvert.SerializeObject(value, settings.PrettyPrint ? Formatting.Indented : Formatting.None);
		}
	}
}
