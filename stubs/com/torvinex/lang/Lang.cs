// Stand-in for the maker's shared translation library as reached under com.torvinex.lang: the
// global Lang (stubs/Lang.cs) under this name.
namespace com.torvinex.lang
{
	public class Lang : global::Lang
	{
	}
}
