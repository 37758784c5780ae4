// Stand-in for the maker's RPC library's CallStatus (com.torvinex.rpc): where a sent command's
// call stands; the transport moves it on, Cancel ends it.
using com.torvinex.network;

namespace com.torvinex.rpc
{
	public class CallStatus
	{
		public NetworkCallStatus Status { get; set; }

		/// <summary>Gives up the call: its status becomes CANCELLED.</summary>
		public void Cancel()
		{
			Status = NetworkCallStatus.CANCELLED;
		}
	}
}
