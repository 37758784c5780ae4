// Stand-in for the maker's user service's LoginBy (com.torvinex.rpc.userservice): what a login
// is made with.
namespace com.torvinex.rpc.userservice
{
	public enum LoginBy
	{
		UNKNOWN,
		DEVICE,
		LEGACY,
		GOOGLE,
		FBC,
		GPGS,
		INTERNAL,
		STEAM
	}
}
