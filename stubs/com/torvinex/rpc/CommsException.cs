// Stand-in for the maker's RPC library's CommsException (com.torvinex.rpc): an error of the
// connection to the server.
using System;

namespace com.torvinex.rpc
{
	public class CommsException : Exception
	{
		public CommsException(string message)
			: base(message)
		{
		}

		public CommsException(string message, Exception inner)
			: base(message, inner)
		{
		}
	}
}
