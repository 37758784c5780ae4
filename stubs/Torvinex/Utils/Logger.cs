// Stand-in for the maker's shared logger as reached under Torvinex.Utils: the global Logger
// (stubs/Logger.cs) under this name.
namespace Torvinex.Utils
{
	public class Logger : global::Logger
	{
	}
}
