// Stand-in for the maker's shared logger setup as reached under Logging: TorviNex.Logger.LogSetup
// under this name.
namespace Logging
{
	public class LogSetup : TorviNex.Logger.LogSetup
	{
	}
}
