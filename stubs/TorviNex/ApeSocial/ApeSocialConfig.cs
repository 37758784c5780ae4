// Stand-in for the maker's social platform library's ApeSocialConfig (TorviNex.ApeSocial): the
// base of the settings a game starts a social platform with.
namespace TorviNex.ApeSocial
{
	public class ApeSocialConfig
	{
	}
}
