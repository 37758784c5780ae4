/*
 * Steps a two-part warning display through states each tick by comparing the model's runner
 * distance with the foreshadow runner's distance. It plays a sound on entering Warning and on
 * entering Imminent.
 */
using UnityEngine;

public class WarningForeshadowView : ForeshadowView
{
    public enum WarningState
    {
        None,
        Warning,
        Lazer,
        Imminent,
        Done
    }

    public GameObject WarningRoot;
    public GameObject LazerRoot;

    public float MaxDistance = 900000;

    public WarningState State { get; private set; }

    /// <summary>
    /// State already defaults to None, so SetState(None) returns early and changes nothing. That is
    /// why both roots are hidden explicitly here.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        SetState(WarningState.None);
        WarningRoot.SetActive(false);
        LazerRoot.SetActive(false);
    }

    public void SetState(WarningState state)
    {
        // The early return makes sounds and sprite updates fire once per change, not every tick.
        if (State == state)
        {
            return;
        }
        State = state;

        switch (State)
        {
            case WarningState.Warning:
                WarningRoot.SetActive(true);
                LazerRoot.SetActive(false);
                App.Instance.Sound.Play("alert");
                UpdateSprite();
                break;
            case WarningState.Lazer:
                WarningRoot.SetActive(true);
                LazerRoot.SetActive(true);
                break;
            case WarningState.Imminent:
                WarningRoot.SetActive(false);
                LazerRoot.SetActive(true);
                App.Instance.Sound.Play("Rocket");
                break;
            case WarningState.Done:
                WarningRoot.SetActive(false);
                LazerRoot.SetActive(false);
                break;
        }
    }

    public override void Tick(float deltaTime)
    {
        base.Tick(deltaTime);
        
        // With a foreshadow distance of 100 and a lockOffset of 50, a runner at 170 gives Warning,
        // 120 gives Lazer, 40 gives Imminent and 0 gives Done. At or beyond MaxDistance, the first
        // branch leaves the state unchanged.
        if (Model.Runner.Distance >= Model.ForeshadowRunner.Distance + Model.Definition.lockOffset)
        {
            if (Model.Runner.Distance < MaxDistance)
            {
                SetState(WarningState.Warning);
            }
        }
        else if (Model.Runner.Distance >= Model.ForeshadowRunner.Distance)
        {
            SetState(WarningState.Lazer);
        }
        else if (Model.Runner.Distance > 0.0f)
        {
            SetState(WarningState.Imminent);
        }
        else
        {
            SetState(WarningState.Done);
        }
    }
}
