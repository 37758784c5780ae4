using System;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.model;

public interface IPlayerResources : IResourceSource {
    int Level { get; }
    //Current player current level if there's no changes, next level if there's a change.
    //Good for UI display if level ups are deferred so only changes are shown if they've 'seen' them
    PlayerLevelTemplate LevelConfig { get; }
    PlayerLevelTemplate NextLevel { get; }
    /// <summary>
    /// The cap is per resource type.
    /// </summary>
    int GetCap(ResourceType type);
    bool CanAfford(ResourceType type, int amount);
    bool CanAfford(Resource res);
    PlayerLevelTemplate GetLevel(int level);
    /// <summary>
    /// Spend, Add and Set all take a RewardTerminal alongside the change.
    /// </summary>
    void Spend(Resource resource, RewardTerminal terminal);
    void Spend(ResourceType resourceType, int value, RewardTerminal terminal);
    /// <summary>
    /// The flags choose whether level and permanent buff modifiers apply and whether the UI
    /// refreshes; the result is returned as an int.
    /// </summary>
    int Add(Resource resource, bool modifiedByLevel, bool autoUpdateUI, bool applyPermanentBuffModifiers, RewardTerminal terminal);
    int Add(ResourceType resourceType, int requestedDelta, bool autoUpdateUI, bool applyPermanentBuffModifiers, RewardTerminal terminal);
    void Set(ResourceType resourceType, int value, RewardTerminal terminal);
    void CheckForKeyRefresh();
    bool SpendFuel(ResourceType raceCostType, bool andBuffBoosts);
    /// <summary>
    /// Keys recharge over time: this gives the moment all keys are back, and GetTimeUntilNextKey
    /// gives the wait for the next one.
    /// </summary>
    DateTime CalculateTimeKeysRecharged();
    TimeSpan GetTimeUntilNextKey();
}
