using System.Collections.Generic;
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
		private static readonly Dictionary<ResourceCache.Scope, Dictionary<string, Texture2D>> cards = new Dictionary<ResourceCache.Scope, Dictionary<string, Texture2D>>();

		/// <summary>
		/// The boost's card rendered for the image through the post effect, cached in the scope.
		/// The texture has the image's size; nothing is drawn here, so it stays blank.
		/// </summary>
		public static Texture2D LoadImposterCard(RawImage image, RaceBoostTemplate template, Material postEffect, ResourceCache.Scope scope)
		{
			Dictionary<string, Texture2D> scoped;
			if (!cards.TryGetValue(scope, out scoped))
			{
				scoped = new Dictionary<string, Texture2D>();
				cards[scope] = scoped;
			}

			Texture2D texture;
			if (scoped.TryGetValue(template.id, out texture) && texture != null)
			{
				return texture;
			}

			Rect rect = image.rectTransform.rect;
			texture = new Texture2D(Mathf.CeilToInt(rect.width), Mathf.CeilToInt(rect.height));
			texture.name = "Imposter_" + template.id;
			scoped[template.id] = texture;
			return texture;
		}
	}
}
