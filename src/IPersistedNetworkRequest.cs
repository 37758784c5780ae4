using System;
using com.torvinex.pangolin.commands;
using com.torvinex.rpc;

/// <summary>
/// Extends existing networkCommand interface with persistence stuff for Comms and
/// offline Campaign games
/// </summary>
public interface IPersistedNetworkRequest : IAuditCommand, INetworkCommand {
    //set config version info for this message to the current versions
    void SetCurrentConfig();

    // Version of gameConfig associated with this command
    string GameConfigVersion { get; }

    // Version of langConfig associated with this command
    string LangConfigVersion { get; }

    // Should this command wait until the whole system is ready before dispatching
    bool ShouldWaitForDispatch();

    // A network gateway has told us this request is about to be sent (so waiting until the current game has ended or the UI is ready is no longer sufficient)
    void MarkDispatched();

    /// <summary>
    /// Fills the outgoing request header from this command's data.
    /// </summary>
    void PopulateHeader(RequestHeader header);

    /// <summary>
    /// True when this request carries the player profile with it.
    /// </summary>
    bool DoesSendProfile();

    /// <summary>
    /// Compares against a later request; the result says whether this one is superseded by it.
    /// </summary>
    NetworkRequestSupercedability IsSupercededBy(IPersistedNetworkRequest subsequent);

    /// <summary>
    /// IMPORTANT!!
    /// If this command isn't persisting via normal mechanisms, it should return null!!
    /// </summary>
    /// <returns></returns>
    Type GetPersistedType();

    // Writes all the data into a serialisable type
    BaseCommsPersistence Save();

    // Includes errors
    void Load(BaseCommsPersistence item);

    bool IsValid(); // Probably shouldn't be used for cases of supercedability
}
