// Stand-in for the maker's shared translation library as reached under com.torvinex.sharedlang:
// the global Lang (stubs/Lang.cs) under this name.
namespace com.torvinex.sharedlang
{
	public class Lang : global::Lang
	{
	}
}
