/*
 * A persisted RPC that sends the stored profile with the device cinta, read from EnvironmentPrefs
 * under "CINTA" and empty when absent. On reply it fires UserProfileSent carrying that same
 * profile. Because DoesSendProfile is always true, any later profile-sending request, including
 * another of these, supersedes a queued one.
 */
using System;
using com.torvinex.pangolin.commands;
using com.torvinex.pangolin.events;
using com.torvinex.pangolin.model;
using raksha;
using Rpc;
using TorviNex;
#pragma warning disable 109
public class UpdateProfileAuditCommand : AbstractPersistedGameServiceRpc<UpdateProfileAudit, ProtoItem, PersistedUpdateProfileAudit>, com.torvinex.pangolin.network.IProfileAttachedCommand
{
	private const string CINTA_KEY = "CINTA";

	private UserProfileTO Profile;

	public UpdateProfileAuditCommand()
	{
	}

	public override RpcType RpcEnumType
	{
		get
		{
			return RpcType.UPDATE_AUDIT;
		}
	}

	public void SetProfile(UserProfileTO to)
	{
		Profile = (UserProfileTO)((ProtoItem)to).DeepCopy();
	}

	protected override void PopulateRequest(UpdateProfileAudit request)
	{
		request.deviceCinta = EnvironmentPrefs.GetString(CINTA_KEY, string.Empty);
		request.userProfile = Profile;
	}

	protected override void HandleResponse(ProtoItem response)
	{
		App.Instance.Profile.EventBus.Fire(new UserProfileSent
		{
			profileTo = Profile
		});
	}

	public override NetworkRequestSupercedability IsSupercededBy(IPersistedNetworkRequest subsequent)
	{
		if (subsequent.DoesSendProfile())
		{
			return NetworkRequestSupercedability.Supercedes;
		}
		return NetworkRequestSupercedability.DoesNotSupercede;
	}

	protected override void Load(PersistedUpdateProfileAudit item)
	{
		Profile = item.profile;
	}

	/// <summary>
	/// Reads Profile directly, so SetProfile or Load must run first.
	/// </summary>
	public override bool IsValid()
	{
		string name = Profile.Name;
		string serverClide = Profile.ServerClide;
		return !string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(serverClide);
	}

	public override PersistedUpdateProfileAudit SaveImpl()
	{
		return new PersistedUpdateProfileAudit
		{
			profile = Profile
		};
	}

	/// <summary>
	/// With the last send at time T and an interval of 30 seconds, dispatch is held while the
	/// current UTC time is earlier than T plus 30 seconds.
	/// </summary>
	public override bool ShouldWaitForDispatch()
	{
		DateTime dateTime = App.Instance.Network.LastProfileSendTime.AddSeconds(GameConfigHandler.Instance.Data.NetworkConfig.ProfileSendNominalInterval);
		DateTime utcNow = DateTime.UtcNow;
		return utcNow < dateTime;
	}

	public override bool DoesSendProfile()
	{
		return true;
	}
}
