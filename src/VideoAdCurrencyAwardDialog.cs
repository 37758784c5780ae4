/*
 * Dialog that shows an awarded currency and amount by passing both straight to its serialized
 * ResourceSymbol.
 */
using UnityEngine;
using com.torvinex.pangolin.config;

public class VideoAdCurrencyAwardDialog : BaseDialog
{
	[SerializeField]
	private ResourceSymbol RewardResourceSymbol;

    public void Set(ResourceType rewardCurrency, int rewardAmount)
    {
        RewardResourceSymbol.Set(rewardCurrency, rewardAmount);
    }
}
