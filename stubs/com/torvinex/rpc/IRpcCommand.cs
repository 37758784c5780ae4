// Stand-in for the maker's RPC library's command contract (com.torvinex.rpc): what a service
// needs of a command to send it: the call's name, its request, the type of its answer, and
// where the call's status and answer go.
using System;

namespace com.torvinex.rpc
{
	public interface IRpcCommand : INetworkCommand
	{
		/// <summary>The name the server knows the call by.</summary>
		string RpcName { get; }

		/// <summary>The filled request to send.</summary>
		object CreateRequest();

		/// <summary>The type the server's answer is read into.</summary>
		Type ResponseType { get; }

		/// <summary>The command is being sent; its call's status is this one from now on.</summary>
		void BeginCall(CallStatus status);

		/// <summary>The server's answer, on the main thread, before the call is FINISHED.</summary>
		void ReceiveResponse(object response);
	}
}
