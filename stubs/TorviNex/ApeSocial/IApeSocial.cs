// Stand-in for the maker's social platform library's IApeSocial (TorviNex.ApeSocial): a social
// platform (such as Google Play Games) that the player may sign in to.
using System.Collections;
using com.torvinex.social;

namespace TorviNex.ApeSocial
{
	public interface IApeSocial
	{
		/// <summary>Sets who hears of the platform's sign-in events.</summary>
		void SetHandler(IApeSocialHandler handler);

		/// <summary>Starts the platform; run as a coroutine.</summary>
		IEnumerator Init(ApeSocialConfig config);

		/// <summary>The credential source for logging in with the signed-in account.</summary>
		SocialAuthProvider GetAuthTokenProvider();

		/// <summary>Signs the player out at their request; run as a coroutine.</summary>
		IEnumerator UserRequestedLogout();
	}
}
