/*
 * Shows the pre-game start screen during the Starting state, and switches the session to Playing
 * when the screen is pressed during an active UI transition. It hides itself when the first dialog
 * opens and comes back when the last dialog closes, but only if the session is still Starting. On
 * activation it hands the game session to its observers. It also shows either the regular or the
 * holiday section, depending on whether the session settings carry a holiday config.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using com.torvinex.unityui;
using UI.HUD;

public class StartingHUD : BaseHUD, IPointerDownHandler
{
	[SerializeField] private IGameSessionObserver[] gameSessionObservers = null;

	[SerializeField] private GameObject regularSection = null;
	[SerializeField] private GameObject holidaySection = null;

	public override bool IsRequiredState(GameSessionModel.GameState state)
    {
        return state == GameSessionModel.GameState.Starting;
    }

	protected override void Start()
	{
		base.Start();
		UpdateShowHolidaySection();
	}

	public override void OnActivated()
    {
		SAUIDialogs dialogs = App.Instance.RootUI.Dialogs;

		// Removing each handler before adding it keeps it registered only once across repeated
		// activations.
		dialogs.FirstDialogOpened -= HandleFirstDialogOpened;
		dialogs.FirstDialogOpened += HandleFirstDialogOpened;

		dialogs.LastDialogClosed -= HandleLastDialogClosed;
		dialogs.LastDialogClosed += HandleLastDialogClosed;

		if (gameSessionObservers != null) {
			foreach (IGameSessionObserver observer in gameSessionObservers) {
				observer.SetGameSession(GameSession);
			}
		}

		UpdateShowHolidaySection();
    }

	private void UpdateShowHolidaySection() {
		bool isHoliday = GameSession.Settings != null && GameSession.Settings.HolidayConfig != null;
		regularSection.SetActiveIfExists(!isHoliday);
		holidaySection.SetActiveIfExists(isHoliday);
	}

	/// <summary>
	/// Unsubscribes from the shared dialog events so they no longer call into this destroyed HUD.
	/// </summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();

		SAUIDialogs uIDialogs = App.Instance.RootUI.Dialogs;
		uIDialogs.FirstDialogOpened -= HandleFirstDialogOpened;
		uIDialogs.LastDialogClosed -= HandleLastDialogClosed;
	}
    
    void HandleLastDialogClosed()
    {
        if(IsRequiredState(GameSession.State) == true)
        {
            SetActivated(true);
        }
    }

	void HandleFirstDialogOpened ()
	{
		SetActivated(false);
	}

	void SetActivated(bool activate)
	{
		// Reactivating reruns OnActivated, which re-subscribes the handlers and refreshes the
		// observers and sections.
		gameObject.SetActive(activate);

        if(activate == true)
        {
            OnActivated();
        }
        else
        {
            OnDeactivated();
        }
	}

    public void OnPointerDown (UnityEngine.EventSystems.PointerEventData eventData)
    {
        RootUIController.UITransitionController.States transitionState = App.Instance.RootUI.Transitions.State;
        // Presses are ignored while the transition is in any other state, or once the session has
        // left Starting.
        if(transitionState == RootUIController.UITransitionController.States.Active && GameSession.State == GameSessionModel.GameState.Starting)
        {
            GameSession.SetState(GameSessionModel.GameState.Playing);
        }
    }
}
