using System.Collections.Generic;
using com.torvinex.unityui;
using UnityEngine;

namespace com.torvinex.pangolin.ui.transitions
{
	/// <summary>
	/// The game's full-screen transitions (a component on the RootUI): loads them and shows one
	/// through the RootUI's transition controller.
	/// </summary>
	public class PangolinUITransitions : MonoBehaviour
	{
		/// <summary>
		/// The transition shown while an account is recovered from the network.
		/// </summary>
		public const string RecoveryTransitionPath = "Transitions/WipeTransition_accountrecover";

		/// <summary>
		/// The prefab paths of the transitions shown between the menus and the races.
		/// </summary>
		[SerializeField]
		private string[] transitionPaths;

		private readonly List<string> loaded = new List<string>();

		/// <summary>
		/// Loads the account recovery transition now, so it can show without the config.
		/// </summary>
		public void EnsureRecoveryTransitionLoaded()
		{
			ResourceCache.Load<SAUITransition>(RecoveryTransitionPath, ResourceCache.Scope.Permanent);
		}

		/// <summary>
		/// Loads the transitions once the config is in, into the permanent cache so that later
		/// scene loads keep them.
		/// </summary>
		public void LoadTransitions(GameConfigHandler config)
		{
			this.loaded.Clear();
			if (this.transitionPaths == null)
			{
				return;
			}

			foreach (string path in this.transitionPaths)
			{
				if (ResourceCache.Load<SAUITransition>(path, ResourceCache.Scope.Permanent) != null)
				{
					this.loaded.Add(path);
				}
			}
			Logger.InfoCh("startup", "Loaded transitions:", this.loaded.Count);
		}

		/// <summary>
		/// Shows one of the loaded transitions, picked at random; null when none is loaded.
		/// </summary>
		public SAUITransitionLock ShowRandomTransition()
		{
			if (this.loaded.Count == 0)
			{
				return null;
			}

			string path = this.loaded[Random.Range(0, this.loaded.Count)];
			return this.GetComponent<RootUI>().Transitions.Show(path);
		}
	}
}
