// Stand-in for the maker's shared library namespace TorviNex.SaFriends: the game's files import it but use
// nothing from it, so it holds only this marker, which lets the import resolve.
namespace TorviNex.SaFriends
{
	internal static class NamespaceMarker
	{
	}
}
