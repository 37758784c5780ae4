// Stand-in for the maker's shared library as reached under com.torvinex.sharedutility: the global
// StringUtils (stubs/StringUtils.cs) under this name.
namespace com.torvinex.sharedutility
{
	public class StringUtils : global::StringUtils
	{
	}
}
