// Stand-in for the maker's config store's RakshaItem (raksha): holds the store's default root.
namespace raksha
{
	public static class RakshaItem
	{
		public static RakshaRoot DefaultRoot { get; } = new RakshaRoot();
	}
}
