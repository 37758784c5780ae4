// Stand-in for the maker's RPC library's service base (com.torvinex.rpc): a service sends its
// commands through the comms it is registered with, under its own name.
using System.Collections;
using com.torvinex.network;
using com.torvinex.rpcservice;

namespace com.torvinex.rpc
{
	public abstract class RpcService
	{
		readonly string name;

		protected RpcService(string name)
		{
			this.name = name;
		}

		/// <summary>The comms the service is registered with.</summary>
		internal SAComms Comms;

		/// <summary>Queues the command to be sent with the given header; its status says when it is answered.</summary>
		protected RpcCall Send(IRpcCommand command, object header)
		{
			var call = new RpcCall(this.name, command, header);
			this.Comms.Queue(call);
			return call;
		}

		/// <summary>Waits until the call has finished or been cancelled; run as a coroutine.</summary>
		protected static IEnumerator WaitFor(RpcCall call)
		{
			while (call.Status.Status == NetworkCallStatus.WAITING || call.Status.Status == NetworkCallStatus.SENDING)
			{
				yield return null;
			}
		}
	}
}
