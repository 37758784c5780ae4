/*
 * Event payload naming the vault template that was reset.
 */
using com.torvinex.pangolin.config;

namespace com.torvinex.pangolin.events
{
	public struct VaultResetEvent
	{
		public VaultTemplate template;
	}
}
