// Stand-in for the maker's debug console (JBConsole) menu (reached as DebugConsoleMenu and
// TorviNex.JBConsole.DebugConsoleMenu): the menu that debug entries are registered on. The game's
// files only pass it along.
public class DebugConsoleMenu
{
}
