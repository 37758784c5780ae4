// Stand-in for the maker's shared library namespace com.torvinex.eventbus.serialization: the game's files import it but use
// nothing from it, so it holds only this marker, which lets the import resolve.
namespace com.torvinex.eventbus.serialization
{
	internal static class NamespaceMarker
	{
	}
}
