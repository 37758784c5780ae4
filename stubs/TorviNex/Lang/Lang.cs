// Stand-in for the maker's shared translation library as reached under TorviNex.Lang: the global
// Lang (stubs/Lang.cs) under this name.
namespace TorviNex.Lang
{
	public class Lang : global::Lang
	{
	}
}
