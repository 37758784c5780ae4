// Stand-in for the maker's shared library namespace AU: the game's files import it but use
// nothing from it, so it holds only this marker, which lets the import resolve.
namespace AU
{
	internal static class NamespaceMarker
	{
	}
}
