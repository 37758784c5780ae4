/*
 * Shows a stage-complete screen with the boss portrait, defeat text and boss name when a league
 * room stage ends, then moves the session on to Missions. Once the sequence stops playing, a timer
 * counts up to Duration; reaching it, or a mouse press, calls NextState.
 */
using com.torvinex.pangolin;
using UnityEngine;
using UnityEngine.UI;

public class StageClearedHUD : BaseHUD
{
    public UIAnimSequence Sequence;
    public Image Character;
    public Image CharacterGrey;
    public Text DefeatText;
    public Text BossName;

    public float Duration = 2.5f;
    private float Timer;

    public override bool IsRequiredState(GameSessionModel.GameState state)
    {
        return state == GameSessionModel.GameState.StageComplete  && GameSession.LeagueRoom != null;
    }

    public override void OnActivated()
    {
        Timer = 0f;
        var leagueRoom = GameSession.LeagueRoom;

        ResourceCache.LoadSpriteIntoImage(leagueRoom.BossPortrait, Character);
        ResourceCache.LoadSpriteIntoImage(leagueRoom.BossPortrait, CharacterGrey);

        DefeatText.text = Lang.Tran(leagueRoom.Complete);
        BossName.text = Lang.Tran(leagueRoom.BossName);

        App.Instance.Sound.Stop("car_loop_01");
        App.Instance.Sound.Play("player_death");

        Sequence.OnTriggerSequence();
    }

    protected override void Update()
    {
        base.Update();
        // The timer advances only while Sequence is not playing. Once it reaches Duration,
        // NextState is called every frame.
        if (!Sequence.IsPlaying() && Timer < Duration)
        {
            Timer += Time.deltaTime;
        }
        else if(Timer >= Duration)
        {
            NextState();
        }

        if (!Sequence.IsPlaying() && Input.GetMouseButtonDown(0))
        {
            NextState();
        }
    }

    private void NextState()
    {
        // This guard means repeated calls from Update change the state only once.
        if (GameSession.State == GameSessionModel.GameState.StageComplete)
        {
            GameSession.SetState(GameSessionModel.GameState.Missions);
        }
    }
}
