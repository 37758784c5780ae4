// Stand-in for the game server: one player as the server keeps it in memory.
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace PangolinServer
{
	public class PlayerRecord
	{
		/// <summary>The player's server id.</summary>
		public string Clide;

		/// <summary>The device's login secret for this account.</summary>
		public string Cinta;

		/// <summary>The code that recovers this account on another device.</summary>
		public string RecoveryCode;

		/// <summary>The last profile the game sent; null until one is sent.</summary>
		public JObject Profile;

		/// <summary>Whether the game is to take the server's profile at its next sync.</summary>
		public bool RestorePending;

		/// <summary>The league room tier the player asked for; null until asked.</summary>
		public string TierId;

		/// <summary>Rewards granted to the player and not yet consumed.</summary>
		public JArray Rewards = new JArray();

		/// <summary>When the account was moved to another device (Unix milliseconds).</summary>
		public List<long> Migrations = new List<long>();

		/// <summary>The events the player started.</summary>
		public List<string> StartedEvents = new List<string>();
	}
}
