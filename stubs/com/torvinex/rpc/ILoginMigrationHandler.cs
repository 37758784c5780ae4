// Stand-in for the maker's login library's ILoginMigrationHandler (com.torvinex.rpc): what a
// game gives the comms to settle a login that leads to another account.
namespace com.torvinex.rpc
{
	public interface ILoginMigrationHandler
	{
		/// <summary>
		/// Called when the server answers a login with the accounts that the login also leads to;
		/// the comms stay logged in to the device's account while the game settles which one to keep.
		/// </summary>
		void HandleLoginConflicts(LoginConflict[] conflicts);
	}
}
