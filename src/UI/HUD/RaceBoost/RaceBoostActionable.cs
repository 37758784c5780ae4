/*
 * Each instance is one boost button in the palette. Setup hands the template to the display and
 * subscribes to RaceBoostSelected on the player's event bus, tied to this GameObject. It then
 * starts a coroutine that waits for UI transitions and a stagger delay, plays the activation
 * animation, and then snaps the selection animation and button text to the current state. A tap
 * toggles the boost when the player holds any; otherwise it opens an upsell dialog. The selection
 * events that follow drive the select and deselect animations and the button label.
 */
using System.Collections;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.events;
using DG.Tweening;
using com.torvinex.sharedlang;
using UnityEngine;

namespace UI.HUD.RaceBoost
{
	public class RaceBoostActionable : MonoBehaviour
	{
		[SerializeField] private RaceBoostDisplay display;
		[SerializeField] private ButtonSymbol button;
		[SerializeField] private BoostUpsellDialog upsellDialogPrefab;

		[UnityReference(typeof(LangConfig), typeof(Translation))]
		[SerializeField] private string buttonTextUse = "button-use";
		[UnityReference(typeof(LangConfig), typeof(Translation))]
		[SerializeField] private string buttonTextUnuse = "button-cancel";

		// animation data
		[SerializeField] private UIAnimSequence selectSequence;
		[SerializeField] private UIAnimSequence deselectSequence;
		
		private PlayerProfile playerProfile;

		public void Setup(PlayerProfile player, RaceBoostTemplate template, float delay)
		{
			this.playerProfile = player;
			
			display.Setup(player, template);
			Logger.InfoCh("RaceBoost", "RaceBoostDisplay.Setup");

			playerProfile.EventBus.AddListener<RaceBoostSelected>(HandleRaceBoostSelected, gameObject);
			
			StartCoroutine(ActivateSequenceAfterTransition(delay));
		}

		private IEnumerator ActivateSequenceAfterTransition(float showDelay)
		{
			// The activation sequence is triggered and immediately paused, so it is held until the
			// waits below finish.
			if (display.activateSequence)
			{
				display.activateSequence.OnTriggerSequence();
				display.activateSequence.Sequence.Pause();
			}
			
			// Waits while a transition runs or the UI has not reached VisibleIn.
			while (App.Instance.RootUI.Transitions.Transitioning || App.Instance.RootUI.Transitions.State < RootUIController.UITransitionController.States.VisibleIn)
			{
				yield return null;
			}
			
			// Counts the stagger delay down by frame time. At 60 fps, a delay of 0.24 lasts about
			// 15 frames.
			while (showDelay > 0)
			{
				showDelay -= Time.deltaTime;
				yield return null;
			}

			if (display.activateSequence)
			{
				display.activateSequence.Sequence.Play();
			}
			
			if (deselectSequence)
			{
				deselectSequence.Reset();
			}

			if (display.activateSequence)
			{
				while (display.activateSequence.IsPlaying())
				{
					yield return null;
				}
			}

			// Once activation finishes, the selection state is applied instantly: the select
			// sequence is skipped through if the boost is selected, and reset otherwise.
			bool isSelected = playerProfile.RaceBoosts.IsSelected(display.template);
			if (selectSequence)
			{
				if (isSelected)
				{
					selectSequence.OnTriggerSequence();
					selectSequence.Skip(true);
				}
				else
				{
					selectSequence.Reset();
				}
			}

			if (button)
			{
				button.TextId = isSelected ? buttonTextUnuse : buttonTextUse;
			}
		}
		
		private void HandleRaceBoostSelected(RaceBoostSelected selected)
		{
			// Only events for this button's template matter. The opposite sequence, if still
			// playing, is skipped before the new one is triggered.
			if (selected.template == display.template)
			{
				UIAnimSequence skipSequence;
				UIAnimSequence triggerSequence;
				bool isSelected = selected.isSelected;
				if (isSelected)
				{
					skipSequence = deselectSequence;
					triggerSequence = selectSequence;
				}
				else
				{
					skipSequence = selectSequence;
					triggerSequence = deselectSequence;
				}

				if (skipSequence && skipSequence.IsPlaying())
				{
					skipSequence.Skip(true);
				}

				if (triggerSequence)
				{
					triggerSequence.OnTriggerSequence();
				}

				if (button)
				{
					button.TextId = isSelected ? buttonTextUnuse : buttonTextUse;
				}
			}
		}
		
		public void Tapped()
		{
			var template = display.template;
			if (template != null)
			{
				int quantity = playerProfile.Resources.Get(template.quantityCurrency);

				// Any held quantity toggles the boost directly. With none, the upsell dialog opens
				// only when the template lists upsells; otherwise the tap does nothing.
				if (quantity > 0)
				{
					playerProfile.RaceBoosts.ToggleBoost(template);
					return;
				}
				
				if (template.upsells != null && template.upsells.Length > 0)
				{
					var upsellDialog = App.Instance.RootUI.AddDialogPrefab(upsellDialogPrefab);
					upsellDialog.Setup(template.upsells, template.id);
				}
			}
		}
	}
}
