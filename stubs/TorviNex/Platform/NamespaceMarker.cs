// Stand-in for the maker's shared library namespace TorviNex.Platform: the game's files import it but use
// nothing from it, so it holds only this marker, which lets the import resolve.
namespace TorviNex.Platform
{
	internal static class NamespaceMarker
	{
	}
}
