// Stand-in for the maker's shared logger as reached under SpaceApe.Logger: the global Logger
// (stubs/Logger.cs) under this name.
namespace SpaceApe.Logger
{
	public class Logger : global::Logger
	{
	}
}
