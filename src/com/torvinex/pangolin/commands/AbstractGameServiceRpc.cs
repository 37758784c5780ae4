using System;
using com.torvinex.rpc;

namespace com.torvinex.pangolin.commands
{
	/// <summary>
	/// Base of the game service requests that are sent once and not kept across a restart: a
	/// subclass names its call, fills its request and handles the answer.
	/// </summary>
	public abstract class AbstractGameServiceRpc<TReq, TResp> : IAuditCommand, IRpcCommand
		where TReq : new()
	{
		public CallStatus CallStatus { get; private set; }

		public abstract string RpcName { get; }

		protected abstract void PopulateRequest(TReq request);

		protected abstract void HandleResponse(TResp response);

		public Type ResponseType
		{
			get { return typeof(TResp); }
		}

		public object CreateRequest()
		{
			TReq request = new TReq();
			PopulateRequest(request);
			return request;
		}

		public void BeginCall(CallStatus status)
		{
			CallStatus = status;
		}

		public void ReceiveResponse(object response)
		{
			HandleResponse((TResp)response);
		}

		public override string ToString()
		{
			return GetType().Name;
		}
	}
}
