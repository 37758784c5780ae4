// Stand-in for the maker's shared logger as reached under TorviNex.Logger: the global Logger
// (stubs/Logger.cs) under this name.
namespace TorviNex.Logger
{
	public class Logger : global::Logger
	{
	}
}
