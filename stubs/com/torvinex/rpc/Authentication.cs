// Stand-in for the maker's login library's Authentication (com.torvinex.rpc): the ticket a
// login gives: whether it is authorised, the player's server id (clide) and when it runs out.
using System;

namespace com.torvinex.rpc
{
	public class Authentication
	{
		/// <summary>How long before its end a ticket counts as near expiry.</summary>
		static readonly TimeSpan NearExpiryMargin = TimeSpan.FromSeconds(60);

		public bool Authorised { get; set; }

		public string Clide { get; set; }

		/// <summary>When the ticket runs out (UTC, device clock).</summary>
		public DateTime ExpiresAt { get; set; }

		/// <summary>Whether the ticket runs out within a minute, so a new login is due.</summary>
		public bool IsNearExpiry()
		{
			return DateTime.UtcNow >= ExpiresAt - NearExpiryMargin;
		}
	}
}
