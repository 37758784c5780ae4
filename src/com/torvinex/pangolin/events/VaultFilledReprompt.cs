/*
 * Event payload naming the vault template for a filled reprompt.
 */
using com.torvinex.pangolin.config;

namespace com.torvinex.pangolin.events
{
	public struct VaultFilledReprompt
	{
		public VaultTemplate template;
	}
}
