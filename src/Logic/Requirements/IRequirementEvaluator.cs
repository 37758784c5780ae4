/*
 * Decides whether a shop item's requirement holds for a given player profile.
 */
using com.torvinex.pangolin.config;

namespace Logic.Requirements
{
    internal interface IRequirementEvaluator
    {
        bool IsValid (IPlayerProfile profile, ShopItemTemplate shopItem);
    }
}
