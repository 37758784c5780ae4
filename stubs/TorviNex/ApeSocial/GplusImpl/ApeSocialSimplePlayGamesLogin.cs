// Stand-in for the maker's Google Play Games sign-in (TorviNex.ApeSocial.GplusImpl): the service
// cannot be had here, so the player is never signed in.
using System.Collections;
using com.torvinex.social;

namespace TorviNex.ApeSocial.GplusImpl
{
	public class ApeSocialSimplePlayGamesLogin : IApeSocial
	{
		IApeSocialHandler handler;

		public void SetHandler(IApeSocialHandler handler)
		{
			this.handler = handler;
		}

		/// <summary>Starts at once: there is no service to wait for, and nobody signs in.</summary>
		public IEnumerator Init(ApeSocialConfig config)
		{
			global::Logger.InfoCh("social", "Google Play Games started (stand-in: never signed in)");
			yield break;
		}

		/// <summary>A credential source with no signed-in account behind it.</summary>
		public SocialAuthProvider GetAuthTokenProvider()
		{
			return new SocialAuthProvider();
		}

		/// <summary>Ends at once: nobody is signed in.</summary>
		public IEnumerator UserRequestedLogout()
		{
			yield break;
		}
	}
}
