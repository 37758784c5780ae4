/*
 * Runs the continue countdown after a run ends. On activation it picks the leaderboard entry just
 * above the player's score and fills the rival or boss panel and its prompt text. It also shows
 * the continue cost and the continues left, and starts a timer of kContinueCountdown seconds.
 * Update shows the whole seconds left and moves the session to Missions once the timer finishes.
 * If the player cannot afford to pay, a purchase prompt pauses the timer and resumes it on cancel.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using com.torvinex.jpeg;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.util;

/// <summary>
/// Countdown screen shown in the Continue state; when the timer runs out the session moves to
/// Missions, so the player must pay within kContinueCountdown seconds.
/// </summary>
public class ContinueHUD : BaseHUD
{
    public const float kContinueCountdown = 5.0f;

    [SerializeField] private LeaderboardPlayer Rival;
    [SerializeField] private LeaderboardPlayer Boss;
    [SerializeField] private ButtonSymbol ButtonSymbol;
    [SerializeField] private ResourceSymbol ResourceSymbol;
    [SerializeField] private Image characterSprite;
	[SerializeField] private Text Countdown;
	[SerializeField] private Text TempterLabel;
    [SerializeField] private Text BossTempterLabel;

    [SerializeField] private GameObject RegularRoot;
    [SerializeField] private GameObject BossRoot;

    [SerializeField] private Text continueCountLabel;

    [SerializeField] private JpegLoader[] jpegLoaders;

    [SerializeField] private UIAnimSequence activatedAnim;

    private Timer Timer = new Timer();

    private bool wasPlaying = true;

    public override bool IsRequiredState(GameSessionModel.GameState state)
    {
        return state == GameSessionModel.GameState.Continue;
    }

    public override void OnActivated()
    {
		// Raises the DOTween debugger log priority while this screen is in use; OnDestroy sets it
		// back to 0.
		DG.Tweening.Core.Debugger.logPriority = 2;
        // Both the prompt text and the choice between the boss and regular layouts depend on this
        // entry.
        var rivalEntryToBeat = GetNextEntryToBeat();

        ButtonSymbol.SetOnClick(OnContinueClicked);

        var continueCost = GameSession.GetCurrentContinueCost();
        ResourceSymbol.Set(continueCost.type, continueCost.amount);

        Timer.Start(kContinueCountdown);

        var tempterText = "";
        // Prompts are picked in priority order: a league promotion boss comes first, then no entry
        // above the player (already top), then the player's own entry (personal best), and
        // otherwise the rival's name in orange for [NextPlayer].
        if (GameSession.BossVehicle != null && GameSession.IsLeaguePromotionBoss)
        {
            tempterText = Lang.Tran("continue-tempt-beatboss", "Take them down! You're so close!");
        }
        else if (rivalEntryToBeat == null)
        {
            tempterText = Lang.Tran("continue-tempt-extendlead", "Top score holder, extend your lead!");
        }
        else if (rivalEntryToBeat.Clide == GameSession.Player.ServerClide)
        {
            tempterText = Lang.Tran("continue-tempt-personalbest", "Rep needed to beat your personal best:");
        }
        else
        {
            tempterText = Lang.Tran("continue-tempt-rival2", "NextPlayer", string.Format("<size=70><color=#fa9c00>{0}</color></size>", rivalEntryToBeat.Name), "Rep needed to defeat [NextPlayer]:");
        }

		// An entry whose Clide is "BOSS" uses the boss layout; any other entry, or null, uses the
		// regular one.
		if (rivalEntryToBeat != null && rivalEntryToBeat.Clide == "BOSS")
        {
            GameObjectUtils.SetActiveIfExists(RegularRoot, false);
            GameObjectUtils.SetActiveIfExists(BossRoot, true);

            // The gap is clamped at zero: an entry score of 700 against a total of 500 shows 200,
            // and a score already passed shows 0.
            Boss.Set(rivalEntryToBeat, Math.Max(0, rivalEntryToBeat.Score - GameSession.TotalScore),
                        animateRank: true, animateScore: true);
            if (BossTempterLabel)
            {
                BossTempterLabel.text = tempterText;
            }
        }
        else
        {
            GameObjectUtils.SetActiveIfExists(RegularRoot, true);
            GameObjectUtils.SetActiveIfExists(BossRoot, false);

            if (rivalEntryToBeat != null)
            {
                Rival.Set(rivalEntryToBeat, Math.Max(0, rivalEntryToBeat.Score - GameSession.TotalScore),
                            animateRank: true, animateScore: true);
            }
            else
            {
                // With nothing to beat, the rival panel shows the player's own league entry with
                // the run's total score instead of a gap.
                Rival.Set(GameSession.RivalTracking.PlayerLeagueEntry, GameSession.TotalScore, animateRank: true, animateScore: true);
            }
            if (TempterLabel)
            {
                TempterLabel.text = tempterText;
            }
        }

        if (jpegLoaders != null)
        {
            foreach (JpegLoader jpegLoader in jpegLoaders)
            {
                if (jpegLoader) jpegLoader.Load();
            }
        }

        HolidayConfig holidayConfig = GameSession.Settings.HolidayConfig;
		if (holidayConfig != null)
        {
            ResourceCache.LoadSpriteIntoImage(holidayConfig.flavour.continueScreenCharacter, characterSprite);
		}

        // The count shows only when continues are capped; with MaxContinues 3 and ContinueCount 1,
        // ContinuesRemaining is 2 and the default text reads "Continues Remaining: 2".
        if (continueCountLabel && GameSession.Settings.MaxContinues > 0)
        {
            continueCountLabel.text = Lang.Tran(
                "continues-remaining-num",
                new System.Collections.Generic.Dictionary<string, string>
                {
                    { "ContinuesRemaining", (GameSession.Settings.MaxContinues - GameSession.ContinueCount).ToString("N0") },
                    { "ContinuesUsed", GameSession.ContinueCount.ToString("N0") },
					{ "MaxContinues", GameSession.Settings.MaxContinues.ToString("N0") }
                },
                "Continues Remaining: [ContinuesRemaining]"
            );
        }

        if (activatedAnim)
        {
            activatedAnim.OnTriggerSequence(null);
        }
    }

    /// <summary>
    /// Walks the leaderboard in list order, keeping the last entry that scores above the player's
    /// total and stopping at the first that does not. With scores 900, 700, 400 and a total of 500,
    /// it returns the 700 entry. If no entry qualifies, or there is no leaderboard, it falls back
    /// to a generated boss entry for the league room, or to null when there is no room.
    /// </summary>
    private LeagueRoomEntryModel GetNextEntryToBeat()
    {
        var lb = GameSession.Settings.LeaderboardModel;
        LeagueRoomEntryModel rivalEntry = null;
        if (lb != null)
        {
            foreach (LeagueRoomEntryModel leaderboardEntry in lb.Entries)
            {
                if (leaderboardEntry.Score > GameSession.TotalScore)
                {
                    rivalEntry = leaderboardEntry;
                }
                else
                {
                    break;
                }
            }
        }

        if (rivalEntry == null && GameSession.LeagueRoom != null)
        {
            rivalEntry = LeaderboardUtil.GenerateBossLeagueRoomEntryModel(GameSession.LeagueRoom);
        }

        return rivalEntry;
    }

	protected override void OnDestroy()
	{
		base.OnDestroy();
		DG.Tweening.Core.Debugger.logPriority = 0;
	}

	protected override void Update()
	{
		base.Update();

		if (Timer.Finished)
		{
			GameSession.SetState(GameSessionModel.GameState.Missions);
		}
		else
		{
			// Remaining seconds are rounded up: a completion of 0.3 gives (1 - 0.3) * 5 = 3.5,
			// which is shown as 4.
			Countdown.text = Mathf.CeilToInt((1.0f - Timer.GetCompletionPercentage()) * kContinueCountdown).ToString();
		}
	}

    public void OnContinueClicked()
    {
        Resource cost = GameSession.GetCurrentContinueCost();
        // If the cost cannot be covered and no purchase can be prompted, the click does nothing
        // and the countdown keeps running.
        if (!GameSession.Player.Resources.CanAfford(cost))
        {
            // Could not afford the Op via Virtual Resources.  Can we buy it with Real Money?
            if (InsufficentFundsDialog.CanPromptPurchase(GameSession.GetPlayerShop(), cost))
            {
                // Pausing stops the countdown from expiring into Missions while the purchase
                // dialog is open; cancel resumes it, and proceeding continues the race.
                Timer.Pause();
                var proceedCallback = new System.Action(delegate() { GameSession.ContinueRace(OpTypes.Real); });
                var cancelCallback = new System.Action(delegate() { Timer.Resume(); });
                InsufficentFundsDialog.DoPromptPurchase(GameSession.GetPlayerShop(), cost.type, cost.amount, proceedCallback, cancelCallback, GameSession.Settings.HolidayConfig);
            }
        }
        else
        {
            GameSession.ContinueRace(OpTypes.Real);
        }
    }

    public void OnSkipContinueClicked()
    {
        // A skip is ignored until the timer's completion passes 0.1, so a tap in the first tenth
        // of the countdown does nothing.
        if (Timer.GetCompletionPercentage() > 0.1f)
        {
            GameSession.SetState(GameSessionModel.GameState.Missions);
        }
    }

}
