using System;
using com.torvinex.pangolin.config;

namespace com.torvinex.pangolin.model
{
	/// <summary>
	/// A buff the player holds until EndTime (UTC).
	/// </summary>
	public class PlayerBuff
	{
		public BuffType BuffType;
		public DateTime EndTime;
		/// <summary>
		/// The buff's tag and bonuses, as given when it was added.
		/// </summary>
		public PlayerBuffTemplate Template;
	}
}
