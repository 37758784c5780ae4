// Stand-in for the maker's shared library namespace SpaceApe.ApeSocial: the game's files import it but use
// nothing from it, so it holds only this marker, which lets the import resolve.
namespace SpaceApe.ApeSocial
{
	internal static class NamespaceMarker
	{
	}
}
