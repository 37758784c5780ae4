/*
 * Player profile contract gathering the event bus, stats, purchase records, garage, bodies,
 * rewards, time source, resources and holidays, plus league tier and both clides. MarkDirty has an
 * overload that can force a save or flag the profile as needing sending soon.
 */
using com.torvinex.eventbus;
using com.torvinex.pangolin.model;
using com.torvinex.pangolin.model.profile;
using com.torvinex.pangolin.Util;

public interface IPlayerProfile : ILeagueTierProvider, ILocalClideProvider {
    IEventBus EventBus { get; }
    IPlayerStats Stats { get; }
    Model.Profile.IPlayerPurchaseRecords PurchaseRecords { get; }
    IPlayerGarage Garage { get; }
    IPlayerBodies Bodies { get; }
    IPlayerRewards Rewards { get; }
    IDateTimeProvider Time { get; }
    IPlayerResources Resources { get; }
    string ServerClide { get; }
    IPlayerHolidays Holidays { get; }

    void MarkDirty();

    void MarkDirty(bool forceSave, bool needsSendingSoon);

    LeagueRoomPlayerInfoTO MakeLeagueRoomPlayerInfoTo();
}
