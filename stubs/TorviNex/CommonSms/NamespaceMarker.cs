// Stand-in for the maker's shared library namespace TorviNex.CommonSms: the game's files import it but use
// nothing from it, so it holds only this marker, which lets the import resolve.
namespace TorviNex.CommonSms
{
	internal static class NamespaceMarker
	{
	}
}
