using System;
using System.Collections.Generic;

namespace com.torvinex.pangolin.network
{
	/// <summary>
	/// Keeps the queued persisted requests on disk so they survive a restart. Owned by issue 6.
	/// </summary>
	public class NetworkTransactionLog
	{
		public NetworkTransactionLog()
		{
		}

		/// <summary>
		/// Reads back every stored request, oldest first.
		/// </summary>
		public List<IPersistedNetworkRequest> LoadLog()
		{
			throw new NotImplementedException();
		}

		public void StoreItem(IPersistedNetworkRequest request)
		{
			throw new NotImplementedException();
		}

		public void DiscardItem(IPersistedNetworkRequest request)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Deletes every stored request.
		/// </summary>
		public static void WipeTransactionLog()
		{
			throw new NotImplementedException();
		}
	}
}
