/*
 * Drives the end-of-run results screen. On activation a coroutine plays the event, experience and
 * score results one after another, each waiting for the one before to finish and for any offline
 * block to clear. It then triggers the run-end video event and covers input with a blocker until
 * an ad event arrives. An ad event either starts an interstitial, which then moves the session to
 * Terminated, or opens a video prompt dialog. Chest award events open a reward dialog whenever
 * they arrive.
 */
using System.Collections;
using System.Linq;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.events;
using com.torvinex.pangolin.model;
using com.torvinex.pangolin.ui;
using UnityEngine;

public class FinishedHUD : BaseHUD
{
    public ScoreResults ScoreResults;
    public ExperienceResults ExperienceResults;
    public EventResults EventResults;
    public GameObject Blocker;
    private PlayerAds.TriggerVideoEventResult VideoResult = PlayerAds.TriggerVideoEventResult.None;
    private PlayerAds.TriggerVideoEventResult InterstitialResult = PlayerAds.TriggerVideoEventResult.None;

    public override bool IsRequiredState(GameSessionModel.GameState state)
    {
        return state == GameSessionModel.GameState.Finished;
    }

    public override void Init(GameSessionModel gameSession)
    {
        base.Init(gameSession);
        // Each results panel starts hidden until the result sequence activates it.
        ScoreResults.Init(gameSession);
        ScoreResults.gameObject.SetActive(false);
        ExperienceResults.Init(gameSession);
        ExperienceResults.gameObject.SetActive(false);
        EventResults.Init(gameSession);
        EventResults.gameObject.SetActive(false);

        App.Instance.Bus.AddListener<AdEventEvent>(OnVideoEvent, gameObject);
        App.Instance.Bus.AddListener<ChestAwardingEvent>(OnChestAwarding, gameObject);
        Blocker.SetActive(false);
    }

    public override void OnActivated()
    {
        StartCoroutine(ResultSequenceTask());
    }

    private IEnumerator ResultSequenceTask()
    {
        // Wait for scheduled data load to complete
        while (App.Instance.IsOfflineBlocked())
        {
            yield return null;
        }

        // Event results appear only when an event mission is active.
        if (EventResults != null && GameSession.GetActiveEventMission() != null)
        {
            this.EventResults.Activate(true);
            while (!this.EventResults.IsComplete)
            {
                yield return null;
            }
        }

        // Wait for scheduled data load to complete
        while (App.Instance.IsOfflineBlocked())
        {
            yield return null;
        }

        if ((bool)ExperienceResults)
        {
            this.ExperienceResults.Activate(true);
            while (!this.ExperienceResults.IsComplete)
            {
                yield return null;
            }
        }

        // Wait for scheduled data load to complete
        while (App.Instance.IsOfflineBlocked())
        {
            yield return null;
        }

        if ((bool)ScoreResults)
        {
            this.ScoreResults.Activate(false);
            while (!this.ScoreResults.IsComplete)
            {
                yield return null;
            }
        }

        // Input is blocked until an ad event arrives; with no video triggered there is none to
        // wait for.
        Blocker.SetActive(true);

        // The interstitial event is triggered only when the run-end video event returns a result;
        // otherwise no ad event is expected and the blocker is lifted at once.
        VideoResult = GameSession.Player.Videos.TriggerVideoEvent(VideoEventType.RunEnd);
        if (VideoResult != PlayerAds.TriggerVideoEventResult.None)
        {
            InterstitialResult = GameSession.Player.Videos.TriggerVideoEvent(VideoEventType.Interstitial);
        }
        else
        {
            Blocker.SetActive(false);
        }
    }

    public void Finished()
    {
        // While an interstitial is running, OnInterstitialEventSequence ends the session, so
        // Finished does not terminate it here.
        if (GameSession.State != GameSessionModel.GameState.Interstitial)
        {
            GameSession.SetState(GameSessionModel.GameState.Terminated);
        }
    }

    private void OnChestAwarding(ChestAwardingEvent e)
    {
        Reward[] rewards = e.Rewards;
        // A null or empty reward list opens nothing. Rewards are expanded first, and the dialog
        // asks for confirmation only when the user did not open the chest. The dialog coroutine
        // runs on App.Instance, so this HUD's object does not need to stay active.
        if (rewards != null && rewards.Any())
        {
            rewards = GameSession.EnumerateAndExpandRewards(rewards).ToArray();
            App.Instance.StartCoroutine(RewardHandler.OpenChestRewardDialog_Sequence(e.ChestTemplate, rewards, GameSession.Player.Resources.Level, useConfirmButton: !e.UserInitiated));
        }
    }

    private void OnVideoEvent(AdEventEvent e)
    {
        // Any ad event ends the input block started by ResultSequenceTask.
        Blocker.SetActive(false);

        VideoEventTemplate videoEventTemplate = e.VideoEvent;
        VideoEntryTO videoEntry = e.VideoEntry;
        if (videoEventTemplate.IsInterstitial)
        {
            // Change state to interstitial to prevent any other Finished dialogs opening and gameSession from terminating
            GameSession.SetState(GameSessionModel.GameState.Interstitial);
            App.Instance.StartCoroutine(OnInterstitialEventSequence(videoEntry, videoEventTemplate));
        }
        else
        {
            App.Instance.StartCoroutine(OnVideoEventSequence(videoEntry, videoEventTemplate));
        }
    }

    private IEnumerator OnInterstitialEventSequence(VideoEntryTO videoEvent, VideoEventTemplate eventTemplate)
    {
        UIAnimSequence sponsorAnim;
        
        bool playing = App.Instance.Profile.Videos.WatchInterstitial(out sponsorAnim);
        // A negative event duration is reported as 0, and a missing reward as a null id.
        PangolinAnalytics.TrackAdStart(AdsType.Interstitial, (eventTemplate.EventDuration>0? eventTemplate.EventDuration : 0), eventTemplate.Reward != null ? eventTemplate.Reward.id : null);

        // If the interstitial did not start or has no sponsor animation, the session terminates at
        // once.
        if (playing && sponsorAnim != null)
        {
            // Wait till sponsoer anim has ended
            while(sponsorAnim.IsPlaying() || App.Instance.Ads.IsPlayingAd(AdsType.Interstitial))
            {
                yield return null;
            }
        }

        // Input is blocked again before the session moves to Terminated.
        Blocker.SetActive(true);
        GameSession.SetState(GameSessionModel.GameState.Terminated);
    }

    private IEnumerator OnVideoEventSequence(VideoEntryTO videoEvent, VideoEventTemplate eventTemplate)
    {
        // The prompt is loaded from Resources and placed on the root UI's transition layer. The
        // coroutine then polls until the dialog is no longer alive and open, and blocks input
        // again.
        VideoPromptDialog videoAdDialog = App.Instance.RootUI.AddPrefabToLayer<VideoPromptDialog>(
                    Resources.Load<VideoPromptDialog>("UIPrefabs/VideoAdPrompt"), App.Instance.RootUI.TransitionLayer);

        videoAdDialog.Show(videoEvent, eventTemplate, GameSession);
        while (videoAdDialog.IsAliveAndOpen())
        {
            yield return null;
        }

        Blocker.SetActive(true);
    }

}
