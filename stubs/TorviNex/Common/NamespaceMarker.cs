// Stand-in for the maker's shared library namespace TorviNex.Common: the game's files import it but use
// nothing from it, so it holds only this marker, which lets the import resolve.
namespace TorviNex.Common
{
	internal static class NamespaceMarker
	{
	}
}
