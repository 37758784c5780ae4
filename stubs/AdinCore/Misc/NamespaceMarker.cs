// Stand-in for the maker's shared library namespace AdinCore.Misc: the game's files import it but use
// nothing from it, so it holds only this marker, which lets the import resolve.
namespace AdinCore.Misc
{
	internal static class NamespaceMarker
	{
	}
}
