// Stand-in for the maker's comms' scene object (com.torvinex.rpcservice): the object that
// services the comms once a frame on the main thread, so what the network did in the background
// (a login attempt ending) is reported to the game from the frame loop.
using UnityEngine;

namespace com.torvinex.rpcservice
{
	public class SACommsRunner : MonoBehaviour
	{
		internal SAComms Comms;

		void Update()
		{
			if (this.Comms != null)
			{
				this.Comms.Service();
			}
		}
	}
}
