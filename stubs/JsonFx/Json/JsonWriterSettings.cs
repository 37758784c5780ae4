// Stand-in for the JsonFx library's JsonWriterSettings (JsonFx.Json).
namespace JsonFx.Json
{
	public class JsonWriterSettings
	{
		public bool PrettyPrint { get; set; }
	}
}
