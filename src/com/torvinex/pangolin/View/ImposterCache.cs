using System;
using com.torvinex.pangolin.config;
using UnityEngine;
using UnityEngine.UI;

namespace com.torvinex.pangolin.View
{
	/// <summary>
	/// Keeps the pre-rendered ("imposter") card textures of the race boosts.
	/// </summary>
	public static class ImposterCache
	{
		/// <summary>
		/// The boost's card rendered for the image through the post effect, cached in the scope.
		/// </summary>
		public static Texture2D LoadImposterCard(RawImage image, RaceBoostTemplate template, Material postEffect, ResourceCache.Scope scope)
		{
			throw new NotImplementedException();
		}
	}
}
