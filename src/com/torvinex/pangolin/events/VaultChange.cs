/*
 * Event payload describing a vault change: template, causing currency, trigger threshold, openable
 * and filled flags, amounts before and after, and the attempted and used amounts.
 */
using com.torvinex.pangolin.config;

namespace com.torvinex.pangolin.events
{
	public struct VaultChange
	{
		public VaultTemplate vaultTemplate;
		public VaultCurrency causingCurrency;
		public VaultDialogTriggerThreshold threshold;
		public bool nowOpenable;
		public bool nowFilled;
		public int prevAmount;
		public int newAmount;
		public int amountAttemptedToAdd;
		public int originalAmountAttemptedToAdd;
		public int originalAmountUsed;
	}
}
