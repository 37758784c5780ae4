// Stand-in for the maker's login library's AuthProvider (com.torvinex.rpc): a source of the
// credentials a login uses.
namespace com.torvinex.rpc
{
	public abstract class AuthProvider
	{
	}
}
