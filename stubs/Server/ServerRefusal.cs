// Stand-in for the game server: a message or call the server refuses, with the reason it tells.
using System;

namespace PangolinServer
{
	public class ServerRefusal : Exception
	{
		public ServerRefusal(string message)
			: base(message)
		{
		}
	}
}
