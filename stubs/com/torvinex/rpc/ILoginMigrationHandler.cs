// Stand-in for the maker's login library's ILoginMigrationHandler (com.torvinex.rpc): what a
// game gives the comms to settle a login that leads to another account.
namespace com.torvinex.rpc
{
	public interface ILoginMigrationHandler
	{
	}
}
