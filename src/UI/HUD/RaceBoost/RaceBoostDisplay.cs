/*
 * Shows a boost's name, description, card art, imposter card textures and the player's held
 * quantity. Setup starts resource tracking and subscribes to ResourceAddedEvent. Additions of this
 * boost's currency refresh the quantity and auto-select the boost when the delta is positive.
 * While the object is inactive, the event is stored and replayed on the next Update. The
 * activation coroutine waits for UI transitions and a delay before playing.
 */
using System.Collections;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.events;
using com.torvinex.pangolin.ui;
using com.torvinex.pangolin.View;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace UI.HUD.RaceBoost
{
	public class RaceBoostDisplay : MonoBehaviour, IStackAnimatedCard
	{
		[SerializeField] private RaceBoostCard card;
		[SerializeField] private RawImage[] imposterCards;
		[SerializeField] private Material postEffect;
		
		[SerializeField] private Text nameText;
		[SerializeField] private Text descText;
		[SerializeField] private GameObject descriptionRoot;
		
		[SerializeField] private ResourceSymbol resourceSymbol;
		[SerializeField] private Text quantityText;
		[SerializeField] private GameObject haveBoosts;
		[SerializeField] private GameObject haveNoBoosts;
		
		[SerializeField] internal UIAnimSequence activateSequence;
		[SerializeField] private UIAnimSequence quantityIncreaseSequence;

		private PlayerProfile playerProfile;
		internal RaceBoostTemplate template;

		/// <summary>
		/// Holds only the latest event. A second one arriving before Update replaces the first.
		/// </summary>
		private ResourceAddedEvent? incomingResourceAddedEvent = null;
		
		public void Setup(PlayerProfile player, RaceBoostTemplate template, int? quantity = null)
		{
			Logger.InfoCh("RaceBoost", "RaceBoostDisplay.Setup");
			this.template = template;
			this.playerProfile = player;
			
			if (resourceSymbol && playerProfile != null)
			{
				resourceSymbol.SetTrackResource(template.quantityCurrency);
			}

			if (card)
			{
				card.Setup(template);
			}

			Refresh();

			// An explicit quantity overrides the text that Refresh wrote from the profile.
			if (quantity != null)
			{
				SetQuantityText(quantity.Value);
			}

			if (playerProfile != null)
			{
				playerProfile.EventBus.AddListener<ResourceAddedEvent>(HandleResourceAdded, gameObject);
			}
		}

		public void StartActivateSequence(float delay)
		{
			StartCoroutine(ActivateSequenceAfterTransition(delay));
		}

		private IEnumerator ActivateSequenceAfterTransition(float showDelay)
		{
			if (activateSequence)
			{
				activateSequence.OnTriggerSequence();
				activateSequence.Sequence.Pause();
			}
			
			// Waits while a transition runs or the UI has not reached VisibleIn, then counts down
			// the delay by frame time.
			while (App.Instance.RootUI.Transitions.Transitioning || App.Instance.RootUI.Transitions.State < RootUIController.UITransitionController.States.VisibleIn)
			{
				yield return null;
			}
			
			while (showDelay > 0)
			{
				showDelay -= Time.deltaTime;
				yield return null;
			}

			if (activateSequence)
			{
				activateSequence.Sequence.Play();
			}

			if (activateSequence)
			{
				while (activateSequence.IsPlaying())
				{
					yield return null;
				}
			}
		}
		
		private void HandleResourceAdded(ResourceAddedEvent add)
		{
			if (add.type == template.quantityCurrency)
			{
				// Update does not run while disabled, so a deferred event is replayed once the
				// object is enabled again.
				if (isActiveAndEnabled)
				{
					HandleResourceAddedWhenActive(add);
				}
				else
				{
					incomingResourceAddedEvent = add;
				}
			}
		}
		
		private void Update()
		{
			if (incomingResourceAddedEvent != null)
			{
				HandleResourceAddedWhenActive(incomingResourceAddedEvent.Value);
				incomingResourceAddedEvent = null;
			}
		}
		
		private void HandleResourceAddedWhenActive(ResourceAddedEvent add)
		{
			// A positive delta selects the boost if it is not already selected. A zero or negative
			// delta never toggles it.
			if (add.delta > 0 && !playerProfile.RaceBoosts.IsSelected(template))
			{
				playerProfile.RaceBoosts.ToggleBoost(template);
			}

			RefreshProfileQuantity();

			if (add.delta > 0 && quantityIncreaseSequence)
			{
				quantityIncreaseSequence.OnTriggerSequence();
			}
		}

		private void Refresh()
		{
			if (nameText)
			{
				nameText.text = Lang.Tran(template.name);
			}

			if (descText)
			{
				descText.text = Lang.Tran(template.description);
			}

			if (card)
			{
				card.Refresh();
			}

			if (imposterCards != null)
			{
				// The texture is loaded once, from the first non-null image, and shared by all
				// images. The effect's direction is 1/width, so a width of 200 px gives 0.005.
				Texture2D imposterCardTexture = null;
				
				foreach (RawImage imposterCard in imposterCards)
				{
					if (imposterCard)
					{
						if (imposterCardTexture == null)
						{
							if (postEffect)
							{
								postEffect.SetVector("_Direction", new Vector4(1f / imposterCard.rectTransform.rect.width, 0f, 0f, 0f));
							}
							imposterCardTexture = ImposterCache.LoadImposterCard(imposterCard, template, postEffect, ResourceCache.Scope.Permanent);	
						}
						imposterCard.texture = imposterCardTexture;
					}
				}
			}

			if (playerProfile != null)
			{
				RefreshProfileQuantity();
			}
		}

		private void RefreshProfileQuantity()
		{
			int quantity = playerProfile.Resources.Get(template.quantityCurrency);
			// haveBoosts and haveNoBoosts are mutually exclusive, split on whether quantity is
			// greater than 0.
			GameObjectUtils.SetActiveIfExists(haveBoosts, quantity > 0);
			GameObjectUtils.SetActiveIfExists(haveNoBoosts, quantity <= 0);
			SetQuantityText(quantity);
		}

		private void SetQuantityText(int quantity)
		{
			if (quantityText)
			{
				quantityText.text = StringUtils.AddCommasToInt(quantity);
			}
		}

		public void ToggleDescription()
		{
			descriptionRoot.SetActive(!descriptionRoot.activeSelf);
		}

		// animation support
		public void SetAsClone()
		{
			// A clone hides its quantity text during the animation.
			GameObjectUtils.SetActiveIfExists((MonoBehaviour) quantityText, false);
		}

		// more animation support
		public void AnimationComplete()
		{
			// The quantity text returns when the animation completes.
			GameObjectUtils.SetActiveIfExists((MonoBehaviour) quantityText, true);
		}
	}
}
