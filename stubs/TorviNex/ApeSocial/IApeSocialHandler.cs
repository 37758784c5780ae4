// Stand-in for the maker's social platform library's IApeSocialHandler (TorviNex.ApeSocial):
// what a game gives the platform to hear of sign-in events.
namespace TorviNex.ApeSocial
{
	public interface IApeSocialHandler
	{
	}
}
