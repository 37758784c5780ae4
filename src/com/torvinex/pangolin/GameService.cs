using System;
using System.Collections;
using com.torvinex.pangolin.commands;
using com.torvinex.rpc;

namespace com.torvinex.pangolin
{
	/// <summary>
	/// The game's RPC service: sends game commands in batches and hands each its answer. Owned by
	/// issue 6.
	/// </summary>
	public class GameService : AbstractRpcService<BatchRequestHeader, BatchResponseHeader, RequestHeader, ResponseHeader>
	{
		public GameService()
		{
		}

		/// <summary>
		/// Adds a command to the next batch.
		/// </summary>
		public void Queue(IAuditCommand command)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Sends one command and waits for its answer; run as a coroutine.
		/// </summary>
		public IEnumerator ExecuteCoroutine(IAuditCommand command)
		{
			throw new NotImplementedException();
		}
	}
}
