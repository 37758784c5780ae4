// Stand-in for the maker's login library's LoginConflict (com.torvinex.rpc): an account that a
// login also leads to, as the server names it in its answer to the login.
using com.torvinex.rpc.userservice;

namespace com.torvinex.rpc
{
	public class LoginConflict
	{
		/// <summary>The login that leads to the account.</summary>
		public LoginBy loginBy;

		/// <summary>The account's server id.</summary>
		public string clide;

		/// <summary>The secret that logs in to the account.</summary>
		public string cinta;
	}
}
