// Stand-in for the OpenIAB billing plugin's Options (OnePF): how billing is set up: the public
// key of each store and the stores to prefer.
using System.Collections.Generic;

namespace OnePF
{
	public class Options
	{
		/// <summary>The licence public key of each store, by store name.</summary>
		public Dictionary<string, string> storeKeys = new Dictionary<string, string>();

		/// <summary>The stores to use first, by store name.</summary>
		public string[] prefferedStoreNames = new string[0];
	}
}
