// Stand-in for the maker's analytics library's IObjectSchemaMapper (com.torvinex.analytics):
// maps a game's event parameters to the schema a logger sends.
namespace com.torvinex.analytics
{
	public interface IObjectSchemaMapper
	{
	}
}
