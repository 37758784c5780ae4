using com.torvinex.pangolin.model;
using com.torvinex.rpc;

namespace com.torvinex.pangolin.network
{
	// the interface for network requests that need the overall user profile (save game) attached

	public interface IProfileAttachedCommand : IPersistedNetworkRequest, IAuditCommand, INetworkCommand
	{
		/// <summary>
		/// Sets the whole user profile TO that is sent with the request.
		/// </summary>
		void SetProfile(UserProfileTO to);
	}
}
