// Stand-in for the maker's login library's Authentication (com.torvinex.rpc): the ticket a
// login gives: whether it is authorised and the player's server id (clide).
using System;

namespace com.torvinex.rpc
{
	public class Authentication
	{
		public bool Authorised { get; set; }

		public string Clide { get; set; }

		/// <summary>Whether the ticket runs out soon and a new login is due (issue 6).</summary>
		public bool IsNearExpiry()
		{
			throw new NotImplementedException();
		}
	}
}
