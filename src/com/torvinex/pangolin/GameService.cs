using System.Collections;
using com.torvinex.pangolin.commands;
using com.torvinex.rpc;
using Network;

namespace com.torvinex.pangolin
{
	/// <summary>
	/// The game's RPC service ("game"): sends game commands in the comms' batches and hands each
	/// its answer. Each call carries a RequestHeader, filled by the persisted requests with the
	/// config versions they were made under.
	/// </summary>
	public class GameService : AbstractRpcService<BatchRequestHeader, BatchResponseHeader, RequestHeader, ResponseHeader>
	{
		public GameService()
			: base("game")
		{
		}

		/// <summary>
		/// Adds a command to the next batch.
		/// </summary>
		public void Queue(IAuditCommand command)
		{
			var header = new RequestHeader();
			var persisted = command as IPersistedNetworkRequest;
			if (persisted != null)
			{
				persisted.PopulateHeader(header);
			}
			Logger.InfoCh("comms", "GameService sends", command);
			Send((IRpcCommand)command, header);
		}

		/// <summary>
		/// Sends one command and waits for its answer; run as a coroutine.
		/// </summary>
		public IEnumerator ExecuteCoroutine(IAuditCommand command)
		{
			Queue(command);
			while (!NetworkUtil.IsFinished(command))
			{
				yield return null;
			}
		}
	}
}
