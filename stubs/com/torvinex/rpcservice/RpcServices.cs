// Stand-in for the maker's RPC services' RpcServices (com.torvinex.rpcservice): the services the
// comms hold, the login's authentication and the connection to the server.
using System.Collections.Generic;
using com.torvinex.network;
using com.torvinex.rpc;

namespace com.torvinex.rpcservice
{
	public class RpcServices
	{
		readonly List<object> services = new List<object>();

		readonly SAComms comms;

		public RpcServices(RpcServicesConfig config, SAComms comms)
		{
			Config = config;
			this.comms = comms;
		}

		public RpcServicesConfig Config { get; private set; }

		/// <summary>The login's ticket; null while not logged in.</summary>
		public Authentication Authentication { get; set; }

		/// <summary>The connection to the server; null while there is none.</summary>
		public NetworkConnection network;

		public void Register<T>(T service)
		{
			this.services.Add(service);
			RpcService rpcService = service as RpcService;
			if (rpcService != null)
			{
				rpcService.Comms = this.comms;
			}
		}

		/// <summary>The first registered service of type T, or null.</summary>
		public T GetService<T>() where T : class
		{
			foreach (object service in this.services)
			{
				T found = service as T;
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}

		/// <summary>Closes the connection after the given seconds (at once for 0): the comms go offline.</summary>
		public void Disconnect(float seconds)
		{
			this.comms.Disconnect(seconds);
		}
	}
}
