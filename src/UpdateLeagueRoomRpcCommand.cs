/*
 * A persisted RPC that asks the server for a league tier, optionally sending the stored profile.
 * PopulateRequest sends the tier id and profile. HandleResponse passes any returned room entries
 * to the App's league room model through ReceiveNewData, then applies a promotion when one was
 * flagged. SaveImpl and Load round-trip the tier id, flag and profile, and Load looks the tier up
 * again by id in the game config.
 */
using com.torvinex.pangolin.commands;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.events;
using com.torvinex.pangolin.model;
using raksha;
using Rpc;
using TorviNex;
#pragma warning disable 109
public class UpdateLeagueRoomRpcCommand : AbstractPersistedGameServiceRpc<UpdateLeagueRoomReq, UpdateLeagueRoomResp, PersistedUpdateLeagueRoom>, com.torvinex.pangolin.network.IProfileAttachedCommand
{
	private LeagueRoomTemplate WantedTier;

	private bool beingPromoted;

	private UserProfileTO profileTo;

	public UpdateLeagueRoomRpcCommand()
	{
	}

	public UpdateLeagueRoomRpcCommand(LeagueRoomTemplate wantedTier, bool beingPromoted = false)
	{
		this.WantedTier = wantedTier;
		this.beingPromoted = beingPromoted;
	}

	public override RpcType RpcEnumType
	{
		get
		{
			return RpcType.UPDATE_LEAGUE_ROOM;
		}
	}

	public void SetProfile(UserProfileTO to)
	{
		// Keeps the DeepCopy result instead of the caller's object.
		profileTo = (UserProfileTO)((ProtoItem)to).DeepCopy();
	}

	protected override void PopulateRequest(UpdateLeagueRoomReq request)
	{
		Logger.InfoCh("comms", "UpdateLeagueRoomRpcCommand.PopulateRequest wantedTier=", WantedTier);
		request.tierId = WantedTier.id;
		request.profile = profileTo;
	}

	protected override void HandleResponse(UpdateLeagueRoomResp response)
	{
		Logger.InfoCh("comms", "UpdateLeagueRoomRpcCommand.HandleResponse wantedTier=", WantedTier);
		if (response.leagueRoom != null)
		{
			App.Instance.Network.LeagueRoom.ReceiveNewData(response.leagueRoom.Entries);
		}
		if (beingPromoted)
		{
			App.Instance.Profile.LeaguePromotion(WantedTier.Tier);
		}
	}

	/// <summary>
	/// A later non-promotion request means the newer one is discarded. A later promotion supersedes
	/// this one if this is not a promotion. Two promotions to the same tier, compared by reference,
	/// discard the newer. Promotions to different tiers, or a different command type, return
	/// CannotGoFurtherBack.
	/// </summary>
	public override NetworkRequestSupercedability IsSupercededBy(IPersistedNetworkRequest subsequent)
	{
		UpdateLeagueRoomRpcCommand updateLeagueRoomRpcCommand = subsequent as UpdateLeagueRoomRpcCommand;
		if (updateLeagueRoomRpcCommand != null)
		{
			if (updateLeagueRoomRpcCommand.beingPromoted)
			{
				if (!beingPromoted)
				{
					return NetworkRequestSupercedability.Supercedes;
				}
				if (updateLeagueRoomRpcCommand.WantedTier == WantedTier)
				{
					return NetworkRequestSupercedability.NewerShouldBeDiscarded;
				}
			}
			else
			{
				return NetworkRequestSupercedability.NewerShouldBeDiscarded;
			}
		}
		return NetworkRequestSupercedability.CannotGoFurtherBack;
	}

	protected override void Load(PersistedUpdateLeagueRoom item)
	{
		WantedTier = GameConfigHandler.Instance.Data.GetLeagueRoomDatabaseById(item.wantedTier);
		beingPromoted = item.beingPromoted;
		profileTo = item.profile;
	}

	public override PersistedUpdateLeagueRoom SaveImpl()
	{
		return new PersistedUpdateLeagueRoom
		{
			wantedTier = WantedTier.id,
			beingPromoted = beingPromoted,
			profile = profileTo
		};
	}

	public override bool DoesSendProfile()
	{
		return profileTo != null;
	}

	public override string ToString()
	{
		return GetType().Name + " tier=" + ((WantedTier != null) ? WantedTier.Tier.ToString() : "NULL") + " beingPromoted=" + beingPromoted;
	}
}
