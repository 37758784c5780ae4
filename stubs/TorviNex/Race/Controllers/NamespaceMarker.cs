// Stand-in for the maker's shared library namespace TorviNex.Race.Controllers: the game's files import it but use
// nothing from it, so it holds only this marker, which lets the import resolve.
namespace TorviNex.Race.Controllers
{
	internal static class NamespaceMarker
	{
	}
}
