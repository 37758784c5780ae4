/*
 * Builds the end-of-round summary for the player's active event mission. It sets the mission title
 * and the number of event items collected this round. It then tweens the progress bar and the
 * count text from where the mission stood before the round to where it stands now. When the tween
 * ends, a completed mission plays the mission-complete sequence before Complete is called, and any
 * other mission calls Complete at once. A left mouse click jumps the intro, or else the fill
 * tween, to its end.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using com.torvinex.pangolin.config;

public class EventResults : BaseResults
{
    [SerializeField]
    private Image FillImage;

    [SerializeField]
    private Text EventTitle;

    [SerializeField]
    private Text Collected;

    [SerializeField]
    private Text MissionProgressText;

    [SerializeField]
    private UIAnimSequence OnMissionCompleteSequence;

    private Sequence EventResultsAnimationSequence;

    public override void Activate(bool playOutro = true)
    {
        base.Activate(playOutro);
        // Kept hidden until OnBarFillFinish triggers it for a completed mission.
        OnMissionCompleteSequence.gameObject.SetActive(false);

        PlayerMissions.MissionEntry missionEntry = GameSession.Player.Events.ActiveMission;

        EventTitle.text = Lang.Tran(missionEntry.Template.Name);

        long collectedSinceStart = GameSession.Player.Stats.Get(StatType.EventItemsCollected, StatScopeType._LAST);
        Collected.text = collectedSinceStart.ToString();
        // The total minus this round's count gives the total before the round. Example: TOTAL 150
        // and _LAST 30 give 120. With Entry.Start 100 and Amount 50, startOffset is 20 and the bar
        // starts at 0.4.
        long startingPoint = GameSession.Player.Stats.Get(StatType.EventItemsCollected, StatScopeType.TOTAL) - collectedSinceStart;
        long startOffset = startingPoint - missionEntry.Entry.Start;
        FillImage.fillAmount = Mathf.Clamp01((float)startOffset / (float)missionEntry.Template.Amount);

        long currentOffset = missionEntry.Entry.Current - missionEntry.Entry.Start;

        float current = Mathf.Clamp01((float)currentOffset / (float)missionEntry.Template.Amount);
        // A full second when progress moved this round. Otherwise a 0.1 second tween, so
        // OnComplete still fires soon.
        float time = (startOffset != currentOffset) ? 1f : 0.1f;

        Dictionary<string, string> replacements = new Dictionary<string, string>()
        {
            { "current", "{0}" },
            { "total", missionEntry.Template.Amount.ToString() }
        };

        // "current" is mapped to the literal "{0}", which leaves a format slot for the counting
        // text; total is filled in here.
        string messageFormat = Lang.Tran("mission-progress-of-total-nocolor", replacements, "[current]/[total]");

        // The count starts at the pre-round offset, capped at the mission amount. The casts to int
        // truncate the long values.
        int totalItems = Mathf.Min((int)startOffset, (int)missionEntry.Template.Amount);
        if (startOffset != currentOffset)
        {
            App.Instance.Sound.Play("tally");
        }

        this.EventResultsAnimationSequence = DOTween.Sequence().SetDelay(0.5f)
            .Append(FillImage.DOFillAmount(current, time))
            .Join(MissionProgressText.DoCountText(totalItems, currentOffset, time, messageFormat).SetEase(Ease.Linear))
            .OnComplete(() =>
            {
                if (missionEntry.Entry.Complete)
                {
                    OnBarFillFinish();
                }
                else
                {
                    this.Complete();
                }
            });
    }

    private void OnBarFillFinish()
    {
        if (OnMissionCompleteSequence != null)
        {
            OnMissionCompleteSequence.Events.OnSequenceComplete.AddListener(this.Complete);
            OnMissionCompleteSequence.OnTriggerSequence(null);
        }
        else
        {
            this.Complete();
        }
    }

    private void Update()
    {
        if (UnityEngine.Input.GetMouseButtonDown(0))
        {
            if (IntroSequence.IsPlaying())
            {
                IntroSequence.DOComplete(true);
            }
            else if (EventResultsAnimationSequence != null && EventResultsAnimationSequence.IsPlaying())
            {
                // Complete(true) also runs the OnComplete callback, so the mission-complete or
                // Complete path still follows the skip.
                EventResultsAnimationSequence.Complete(true);
            }
        }
    }
}
