using System;
using com.torvinex.rpc;
using Rpc;

namespace com.torvinex.pangolin.commands
{
	/// <summary>
	/// Base of the game service requests that are kept in the network transaction log until they
	/// are answered, so they survive a restart. A subclass fills the request, handles the answer
	/// and saves and loads its own state; the game service sends it under its RpcEnumType's name.
	/// </summary>
	public abstract class AbstractPersistedGameServiceRpc<TReq, TResp, TPersisted> : IPersistedNetworkRequest, IRpcCommand
		where TReq : new()
		where TPersisted : BaseCommsPersistence
	{
		public CallStatus CallStatus { get; protected set; }

		public string GameConfigVersion { get; protected set; }

		public string LangConfigVersion { get; protected set; }

		/// <summary>
		/// Set once a network gateway has said this request is about to be sent.
		/// </summary>
		public bool IsDispatched { get; private set; }

		public abstract RpcType RpcEnumType { get; }

		protected abstract void PopulateRequest(TReq request);

		protected abstract void HandleResponse(TResp response);

		protected abstract void Load(TPersisted item);

		public abstract TPersisted SaveImpl();

		/// <summary>
		/// Stamps the current game and lang config versions on this request.
		/// </summary>
		public void SetCurrentConfig()
		{
			this.GameConfigVersion = GameConfigHandler.Instance.Version;
			this.LangConfigVersion = LangConfigHandler.Instance.Version;
		}

		/// <summary>
		/// Hook: a request sends at once unless a subclass holds it back.
		/// </summary>
		public virtual bool ShouldWaitForDispatch()
		{
			return false;
		}

		public void MarkDispatched()
		{
			this.IsDispatched = true;
		}

		/// <summary>
		/// The header tells the server the config versions this request was made under.
		/// </summary>
		public void PopulateHeader(RequestHeader header)
		{
			header.gameConfigVersion = this.GameConfigVersion;
			header.langConfigVersion = this.LangConfigVersion;
		}

		string IRpcCommand.RpcName
		{
			get { return RpcEnumType.ToString(); }
		}

		Type IRpcCommand.ResponseType
		{
			get { return typeof(TResp); }
		}

		object IRpcCommand.CreateRequest()
		{
			TReq request = new TReq();
			PopulateRequest(request);
			return request;
		}

		void IRpcCommand.BeginCall(CallStatus status)
		{
			this.CallStatus = status;
		}

		void IRpcCommand.ReceiveResponse(object response)
		{
			HandleResponse((TResp)response);
		}

		/// <summary>
		/// Hook: only requests that attach the profile say so.
		/// </summary>
		public virtual bool DoesSendProfile()
		{
			return false;
		}

		/// <summary>
		/// Hook: by default a later request leaves this one in the queue.
		/// </summary>
		public virtual NetworkRequestSupercedability IsSupercededBy(IPersistedNetworkRequest subsequent)
		{
			return NetworkRequestSupercedability.DoesNotSupercede;
		}

		public Type GetPersistedType()
		{
			return typeof(TPersisted);
		}

		/// <summary>
		/// The subclass's saved form, with the config versions of this request.
		/// </summary>
		public BaseCommsPersistence Save()
		{
			TPersisted item = SaveImpl();
			item.gameConfigVersion = this.GameConfigVersion;
			item.langConfigVersion = this.LangConfigVersion;
			return item;
		}

		public void Load(BaseCommsPersistence item)
		{
			this.GameConfigVersion = item.gameConfigVersion;
			this.LangConfigVersion = item.langConfigVersion;
			Load((TPersisted)item);
		}

		/// <summary>
		/// Hook: a request is valid unless a subclass says otherwise.
		/// </summary>
		public virtual bool IsValid()
		{
			return true;
		}
	}
}
