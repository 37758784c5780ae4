/*
 * Dialog offering the player a rewarded video for an event. Show fills the texts, sprites and
 * timer from the event template and builds reward icons under Content: either one chest, or one
 * icon per currency and buff bonus. Update keeps the countdown current and cancels the dialog once
 * the event has expired or its data is missing. The video button closes the dialog, reports the ad
 * start to analytics and asks the profile's video service to play. Cancel instead closes the
 * dialog, rechecks event durations and resets the active event for untimed entries.
 */
using pangolin.Utility;

using UnityEngine;
using UnityEngine.UI;

using com.torvinex.pangolin.config;
using com.torvinex.pangolin.ui;

using com.torvinex.pangolin;
using com.torvinex.pangolin.model;
using com.torvinex.pangolin.util;

using com.torvinex.unityui;

using Mathf = UnityEngine.Mathf;
using com.torvinex.analytics;

public class VideoPromptDialog : BaseDialog
{
    public Image Character;
    public Text VideoTitle;
    public Text VideoText;
    public Text Timer;

    public UITextSymbol YesButton;
    public Image Emote;

    public ResourceSymbol ResourceItem;
    public ResourceBoostSymbol ResourceBoostItem;
    [SerializeField] ChestAmountIcon chestItem;
    public Transform Content;

    VideoEntryTO Entry;
    VideoEventTemplate Template;

    public void Show(VideoEntryTO entry, com.torvinex.pangolin.config.VideoEventTemplate template, GameSessionModel gameSession = null)
    {
        this.Entry = entry;
        this.Template = template;
        // Both fields are stored before this check, so Update also sees the missing data and keeps
        // calling Cancel.
        if (Entry == null || Template == null)
        {
            Cancel();
            return;
        }

        if (!string.IsNullOrEmpty(this.Template.Sprite))
        {
            ResourceCache.LoadSpriteIntoImage(this.Template.Sprite, Character);

        }
        VideoTitle.text = Lang.Tran(this.Template.Title);
        VideoText.text = Lang.Tran(this.Template.Content);
        // The timer object is only shown for timed entries, and Update writes its text.
        Timer.gameObject.SetActive(Entry.HasTimer);
        if (Emote && !string.IsNullOrEmpty(template.Emote))
        {
            ResourceCache.LoadSpriteIntoImage(template.Emote, Emote);
        }

        if (YesButton && template.CTAText != null)
        {
            YesButton.Text = Lang.Tran(template.CTAText);
        }

        if (this.Template.Reward != null)
        {
            // A chest reward is shown as a single chest icon; otherwise each reward in the list is
            // handled on its own.
            if (Template.Reward.chestType == ChestType.None) // Regular rewards, just show currency 
            {
                foreach (var reward in Template.Reward.GetRewards())
                {
                    // Only PlayerBuffReward and CurrencyReward entries produce icons, and any
                    // other reward type is skipped.
                    if (reward is PlayerBuffReward)
                    {
                        PlayerBuffReward pbr = (PlayerBuffReward)reward;

                        // Buff bonus amounts are computed from the session's resources, so without
                        // a session they are skipped and only the recharge boost icon below can
                        // appear.
                        if (gameSession != null)
                        {
                            foreach (Resource res in gameSession.SessionResources.ComputeBonusResources(pbr.PlayerBuff))
                            {
                                AddCurrencyToCarousel(res);
                            }
                        }

                        // A buff with a positive key recharge bonus gets a boost icon whether or
                        // not a session was passed. Each clone is activated explicitly because
                        // Instantiate copies its template's active state.
                        if (pbr.PlayerBuff.KeyRechargeRateBonusPercent > 0)
                        {
                            var symbol = GameObject.Instantiate(ResourceBoostItem, Content, false);
                            symbol.Set(pbr.PlayerBuff);
                            symbol.gameObject.SetActive(true);
                        }
                    }
                    else if (reward is CurrencyReward)
                    {
                        AddRewardToCarousel((CurrencyReward)reward);
                    }
                }
            }
            else // Else display as chest
            {
                AddChestToCarousel(Template.Reward);
            }
        }
    }

    private void AddRewardToCarousel(CurrencyReward reward)
    {
        // A currency reward without a Currency is skipped. The amount shown comes from
        // RewardUtil.GetModifiedRewardAmountAtCurrentLevel, not from the raw configured amount.
        if (reward.Currency != null)
        {
            var symbol = GameObject.Instantiate(ResourceItem, Content, false);
            symbol.Set(reward.Currency.type, RewardUtil.GetModifiedRewardAmountAtCurrentLevel(reward));
            symbol.gameObject.SetActive(true);
        }
    }

    private void AddCurrencyToCarousel(Resource resource)
    {
        var symbol = GameObject.Instantiate(ResourceItem, Content, false);
        symbol.Set(resource.type, resource.amount);
        symbol.gameObject.SetActive(true);
    }

    private void AddChestToCarousel(ChestTemplate chest)
    {
        var symbol = GameObject.Instantiate(chestItem, Content, false);
        symbol.Setup(chest);
        symbol.gameObject.SetActive(true);
    }

    /// <summary>
    /// Closes the dialog when the entry or its template is gone, or when a timed event has run
    /// past its end time.
    /// </summary>
    protected override void Update()
    {
        base.Update();

        if (Entry == null || Template == null)
        {
            Cancel();
        }
        else if (Entry.HasTimer)
        {
            var now = App.Instance.Profile.Time.GetUtcNow();
            var nowSecs = DateUtils.DateTimeToUnixSecs(now);
            var eventEndSecs = Entry.UnixEventEndSecs;
            var timeRemainingSeconds = eventEndSecs - nowSecs;
            // Cancel does nothing while TransitionIn plays, so the check repeats on later frames.
            // The timer text is still written in the same frame.
            if (timeRemainingSeconds < 0) Cancel();
            Timer.text = DateUtils.CreateFriendlyTimeSpanString(timeRemainingSeconds, string.Empty);
        }
    }

    public void OnVideoAdButtonPressed()
    {
        // The dialog closes before tracking. The tracked duration becomes 0 when EventDuration is
        // not positive, and a missing reward sends a null id.
        Close();
        PangolinAnalytics.TrackAdStart(AdsType.RewardedVideo, Template.EventDuration > 0 ? Template.EventDuration : 0, Template.Reward != null ? Template.Reward.id : null);
        App.Instance.Profile.Videos.WatchVideo();
    }

    public void Cancel()
    {
		// Cancel is ignored while the opening transition plays, so callers such as Update have to
		// call it again on a later frame.
		if (TransitionIn != null && TransitionIn.IsPlaying())
		{
			return;
		}

		Close();

        // Event durations are rechecked on every cancel. Only entries without a timer also clear
        // the active event; timed entries leave it as it is.
        App.Instance.Profile.Videos.CheckAllEventDurations();

        if (Entry != null && !Entry.HasTimer)
        {
            App.Instance.Profile.Videos.ResetActiveEvent();
        }
    }
}
