/*
 * Reports the vault amount currently displayed for a given resource type.
 */
using com.torvinex.pangolin.config;

public interface IVaultCurrentDisplayAmounts
{
	int GetDisplayedVaultResourceAmount( ResourceType collectCurrencyResource );
}
