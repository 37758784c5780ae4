// Stand-in for the maker's RPC library's queued call (com.torvinex.rpc): one command on its way
// to the server: the service and name it goes to, its header and request, and its status.
using System;
using com.torvinex.network;

namespace com.torvinex.rpc
{
	public class RpcCall
	{
		public RpcCall(string service, IRpcCommand command, object header)
		{
			Service = service;
			Command = command;
			Header = header;
			Request = command.CreateRequest();
			Status = new CallStatus { Status = NetworkCallStatus.WAITING };
			command.BeginCall(Status);
		}

		public string Service { get; private set; }

		public IRpcCommand Command { get; private set; }

		public object Header { get; private set; }

		public object Request { get; private set; }

		public CallStatus Status { get; private set; }

		/// <summary>Why the server refused the call; null unless it did.</summary>
		public string Error { get; set; }
	}
}
