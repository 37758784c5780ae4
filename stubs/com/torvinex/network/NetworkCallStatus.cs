// Stand-in for the maker's network library's NetworkCallStatus (com.torvinex.network): where a call stands.
namespace com.torvinex.network
{
	public enum NetworkCallStatus
	{
		WAITING,
		SENDING,
		FINISHED,
		CANCELLED
	}
}
