// Stand-in for the maker's debug console menu as reached under TorviNex.JBConsole: the global
// DebugConsoleMenu (stubs/DebugConsoleMenu.cs) under this name.
namespace TorviNex.JBConsole
{
	public class DebugConsoleMenu : global::DebugConsoleMenu
	{
	}
}
