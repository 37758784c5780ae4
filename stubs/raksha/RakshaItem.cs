// Stand-in for the maker's config store's RakshaItem (raksha): holds the store's default root,
// kept in the folder "raksha" under the app's data folder, so saved configs outlive the run.
using System.IO;
using UnityEngine;

namespace raksha
{
	public static class RakshaItem
	{
		public static RakshaRoot DefaultRoot { get; } = new RakshaRoot(() => Path.Combine(Application.persistentDataPath, "raksha"));
	}
}
