using System;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.model;

namespace Model.Profile
{
	/// <summary>
	/// Profile part for the on/off mission tags.
	/// </summary>
	public class PlayerMissionTags : IPlayerMissionTags
	{
		public void SetTag(MissionTagType tag, bool value)
		{
			throw new NotImplementedException();
		}

		public void AddTag(MissionTagType tag)
		{
			throw new NotImplementedException();
		}

		public void RemoveTag(MissionTagType tag)
		{
			throw new NotImplementedException();
		}

		public bool IsTagActive(MissionTagType tag)
		{
			throw new NotImplementedException();
		}

		public void PopulateFromTO(UserProfileTO userProfile)
		{
			throw new NotImplementedException();
		}

		public void PopulateToTO(UserProfileTO userProfile)
		{
			throw new NotImplementedException();
		}

		public void Dispose()
		{
			throw new NotImplementedException();
		}
	}
}
