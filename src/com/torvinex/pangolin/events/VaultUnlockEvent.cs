/*
 * Event payload with the unlocked vault template and its rewards.
 */
using com.torvinex.pangolin.config;

namespace com.torvinex.pangolin.events
{
	public struct VaultUnlockEvent
	{
		public Reward[] rewards;
		public VaultTemplate template;
	}
}
