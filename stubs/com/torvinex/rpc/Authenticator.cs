// Stand-in for the maker's login library's Authenticator (com.torvinex.rpc): keeps which login
// an account uses.
using System;
using com.torvinex.rpc.userservice;

namespace com.torvinex.rpc
{
	public class Authenticator
	{
		/// <summary>
		/// Makes the account of this cinta the one the login source leads to from now on
		/// (issue 6).
		/// </summary>
		public void SetPermanentMigration(LoginBy loginBy, string cinta, string serverClide)
		{
			throw new NotImplementedException();
		}
	}
}
