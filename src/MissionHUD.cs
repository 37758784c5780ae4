/*
 * Shows mission progress after a run by queuing steps on a SequenceRunner. Activation queues a
 * start step that resolves missions. Profile events raised meanwhile queue animations for
 * completed missions, gained stars and mission ranks, which play in queue order. If anything
 * resolved, a finish step refreshes the display and moves the session to Finished; otherwise it
 * moves to Finished at once.
 */
using System.Collections;
using com.torvinex.pangolin.events;
using com.torvinex.pangolin.config;
using UnityEngine;

public class MissionHUD : BaseHUD
{
    public MissionStarSymbol MissionStar;
    public MissionDisplaySymbol MissionDisplay;

    public PlayerProfile Profile { get; private set; }
    public readonly SequenceRunner Sequencer = new SequenceRunner("MissionHUD");

    public override bool IsRequiredState(GameSessionModel.GameState state)
    {
        return state == GameSessionModel.GameState.Missions;
    }

    public override void Init(GameSessionModel gameSession)
    {
        base.Init(gameSession);
        Profile = GameSession.Player;

        // OnDestroy removes these subscriptions from the player's profile bus.
        Profile.EventBus.AddListener<ResourceAddedEvent>(OnResourceAdded);
        Profile.EventBus.AddListener<MissionResolved>(OnMissionResolved);
        Profile.EventBus.AddListener<MissionRankComplete>(OnMissionRankComplete);
        Profile.EventBus.AddListener<MissionRankStarted>(OnMissionRankStarted);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        Profile.EventBus.RemoveListener<ResourceAddedEvent>(OnResourceAdded);
        Profile.EventBus.RemoveListener<MissionResolved>(OnMissionResolved);
        Profile.EventBus.RemoveListener<MissionRankComplete>(OnMissionRankComplete);
        Profile.EventBus.RemoveListener<MissionRankStarted>(OnMissionRankStarted);
    }

    public override void OnActivated()
    {
        Sequencer.Activate(App.Instance.CoroutineRunner);
        Sequencer.QueueAppend(StartMissionHUDSequence);
    }

    private void OnMissionResolved(MissionResolved missionResolved)
    {
        var element = MissionDisplay.MissionObject.GetElement(missionResolved.mission);
        if (element != null)
        {
            Sequencer.QueueAnimSequence(element.gameObject, "Complete", 0.15f, true);
        }
    }

    private void OnMissionRankComplete(MissionRankComplete missionRankComplete)
    {
        Sequencer.QueueAnimSequence(MissionStar.MissionObject.gameObject, "Complete", 1f, true);
    }

    private void OnMissionRankStarted(MissionRankStarted missionRankStarted)
    {
        var rank = missionRankStarted.missionRank;
        // The star count is read now, when the event arrives, and passed to StartRankSequence
        // rather than read when that step runs.
        int count = Profile.Resources.Get(ResourceType.MissionStar);
        Sequencer.QueueAppend(StartRankSequence, rank, count);
        Sequencer.QueueAnimSequence(MissionStar.MissionObject.gameObject, "Refresh", true);
    }

    private void OnResourceAdded(ResourceAddedEvent resourceAddedEvent)
    {
        if (resourceAddedEvent.type == ResourceType.MissionStar)
            Sequencer.QueueAnimSequence(MissionStar.MissionObject.gameObject, "AddStar", 0.35f, true);
    }

    private void Continue()
    {
        // This runs only when no mission resolved; besides changing state, the HUD hides itself.
        Sequencer.Clear();
        GameSession.SetState(GameSessionModel.GameState.Finished);
        gameObject.SetActive(false);
    }

    private IEnumerator StartMissionHUDSequence()
    {
        MissionStar.Init();
        MissionDisplay.Init();

        bool anyResolved = false;

        // Resource missions resolve first, then Stat missions in reverse order; each loop only
        // reads through the results to note that at least one mission came back.
        foreach (var resolvedEntry in Profile.Missions.ResolveMissions(MissionCategoryType.Resource,
            reverseMissions: false, op: OpTypes.Real))
        {
            anyResolved = true;
        }

        foreach (var resolvedEntry in Profile.Missions.ResolveMissions(MissionCategoryType.Stat,
            reverseMissions: true, op: OpTypes.Real))
        {
            anyResolved = true;
        }

        if (anyResolved)
        {
            // The finish step is appended after the 1.2 s pause, so it comes after any animations
            // the resolution events queued.
            yield return new WaitForSeconds(1.2f);
            Sequencer.QueueAppend(FinishMissionHUDSequence);
        }
        else
        {
            Continue();
        }
    }

    private IEnumerator StartRankSequence(MissionRankTemplate rank, int count)
    {
        MissionStar.MissionObject.Refresh(rank, count);
        yield return null;
    }

    private IEnumerator FinishMissionHUDSequence()
    {
        MissionDisplay.MissionObject.Refresh();
        // The refreshed mission list stays on screen for 2.5 seconds before the state changes.
        yield return new WaitForSeconds(2.5f);
        GameSession.SetState(GameSessionModel.GameState.Finished);
    }
}
