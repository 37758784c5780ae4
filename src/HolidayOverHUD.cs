/*
 * Plays the holiday stage-complete sequence with a death sound, then moves the session to
 * Finished. This happens Duration seconds after the animation stops, or sooner on a tap once it
 * has stopped.
 */
using com.torvinex.pangolin.config;
using UnityEngine;

public class HolidayOverHUD : BaseHUD
{
	public UIAnimSequence Sequence;

	private float Timer;
	public float Duration = 2.5f;

	public override bool IsRequiredState(GameSessionModel.GameState state)
	{
		return state == GameSessionModel.GameState.StageComplete && GameSession.Settings != null &&
		       GameSession.Settings.HolidayConfig != null;
	}

    public override void OnActivated()
    {
        Timer = 0f;
        App.Instance.Sound.Stop("car_loop_01");
	    App.Instance.Sound.Play("player_death");
        Sequence.OnTriggerSequence(null);
    }

    protected override void Update()
    {
        base.Update();

		// The timer counts only while the sequence is not playing, so the default 2.5 seconds
		// start after the animation ends.
		if (!Sequence.IsPlaying() && Timer < Duration)
		{
			Timer += Time.deltaTime;
		}
		else if (Timer >= Duration)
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
		if (GameSession.State == GameSessionModel.GameState.StageComplete)
		{
			GameSession.SetState(GameSessionModel.GameState.Finished);
		}
	}
}
