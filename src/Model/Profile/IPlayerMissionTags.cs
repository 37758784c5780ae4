/*
 * Profile part holding mission tags that can be set, added, removed and checked for being active.
 */
using com.torvinex.pangolin.config;
using Model.Profile;

namespace Model.Profile
{
	public interface IPlayerMissionTags : IProfileComponent
	{
		void SetTag(MissionTagType tag, bool value);
		void AddTag(MissionTagType tag);
		void RemoveTag(MissionTagType tag);
		bool IsTagActive(MissionTagType tag);
	}
}
