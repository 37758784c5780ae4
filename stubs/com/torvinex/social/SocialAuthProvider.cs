// Stand-in for the maker's social login's SocialAuthProvider (com.torvinex.social): logs in with
// the token of the player's social platform account.
using com.torvinex.rpc;

namespace com.torvinex.social
{
	public class SocialAuthProvider : AuthProvider
	{
	}
}
