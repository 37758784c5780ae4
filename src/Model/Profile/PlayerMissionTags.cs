/*
 * Holds the set of mission tags switched on for the profile and copies it to and from the profile
 * transfer object; loading replaces the whole set.
 */
using System;
using System.Collections.Generic;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.model;

namespace Model.Profile
{
	/// <summary>
	/// Profile part for the on/off mission tags.
	/// </summary>
	public class PlayerMissionTags : IPlayerMissionTags
	{
		/// <summary>
		/// A set, so adding a tag twice keeps one entry and removing an absent tag does nothing.
		/// </summary>
		private readonly HashSet<MissionTagType> activeTags = new HashSet<MissionTagType>();

		public void SetTag(MissionTagType tag, bool value)
		{
			if (value)
			{
				AddTag(tag);
			}
			else
			{
				RemoveTag(tag);
			}
		}

		public void AddTag(MissionTagType tag)
		{
			activeTags.Add(tag);
		}

		public void RemoveTag(MissionTagType tag)
		{
			activeTags.Remove(tag);
		}

		public bool IsTagActive(MissionTagType tag)
		{
			return activeTags.Contains(tag);
		}

		public void PopulateFromTO(UserProfileTO userProfile)
		{
			// Clearing first drops tags kept from an earlier load.
			activeTags.Clear();
			activeTags.UnionWith(userProfile.MissionTags);
		}

		public void PopulateToTO(UserProfileTO userProfile)
		{
			userProfile.MissionTags = new List<MissionTagType>(activeTags).ToArray();
		}

		public void Dispose()
		{
		}
	}
}
