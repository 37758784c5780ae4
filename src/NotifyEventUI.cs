/*
 * Shows whether a timed event is running and whether a holiday is active or claimable, reading
 * both from the player profile. Refresh runs on enable and on each level-up, event start, event
 * finish and holiday change message from the app's event bus. The bus is cached so the same
 * listeners are removed on disable. Every frame during an active event, the timer text is
 * rewritten with the time left.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using SbsHelpers;
using com.torvinex.eventbus;
using com.torvinex.pangolin.events;
using com.torvinex.pangolin.model;
using com.torvinex.pangolin.config;

public class NotifyEventUI : MonoBehaviour {

	[SerializeField]
	GameObject eventActive;

	[SerializeField]
	GameObject eventInactive;

	[SerializeField]
	Text eventTimerText;

	[SerializeField]
	GameObject holidayActive;

	EventBus bus;

	private void OnEnable()
	{
		Refresh();

		// The bus is stored so OnDisable removes listeners from the same instance they were added
		// to.
		bus = App.Instance.Bus;

		bus.AddListener<LevelUpEvent>(OnLevelUp);
		bus.AddListener<EventStartedEvent>(HandleEventStarted);
		bus.AddListener<EventFinishedEvent>(HandleEventFinished);
		bus.AddListener<HolidayStateChange>(HandleHolidayChange);
	}

	private void OnDisable()
	{
		bus.RemoveListener<LevelUpEvent>(OnLevelUp);
		bus.RemoveListener<EventStartedEvent>(HandleEventStarted);
		bus.RemoveListener<EventFinishedEvent>(HandleEventFinished);
		bus.RemoveListener<HolidayStateChange>(HandleHolidayChange);
	}

	private void HandleEventFinished(EventFinishedEvent obj)
	{
		Refresh();
	}

	private void HandleEventStarted(EventStartedEvent obj)
	{
		Refresh();
	}

	private void HandleHolidayChange(HolidayStateChange obj)
	{
		Refresh();
	}

	private void OnEventStateChanged(EventEntryTO to)
	{
		Refresh();
	}

	void Refresh()
	{
		PlayerProfile profile = App.Instance.Profile;
		EventEntryTO active = profile.Events.ActiveEvent;

		eventActive.SetActive(active != null);
		eventInactive.SetActive(active == null);

		// The holiday marker shows when a holiday reward can be claimed at the current profile
		// time, or when a holiday is running.
		GameObjectUtils.SetActiveIfExists(holidayActive,
			profile.Holidays.HaveHolidayToClaim(profile.Time.GetUtcNow()) ||
			(profile.Holidays.GetCurrentHoliday() != null));
	}

	private void OnLevelUp(LevelUpEvent levelUpEvent)
	{
		Refresh();
	}

	private void Update()
	{
		PlayerProfile profile = App.Instance.Profile;
		EventEntryTO active = profile.Events.ActiveEvent;

		if (active != null)
		{
			TimeSpan? timeLeft = profile.Events.GetTimeUntilEventEnds();
			// With no end time, the text keeps whatever it last showed.
			if (timeLeft != null)
			{
				eventTimerText.text = DateUtils.CreateFriendlyTimeSpanString(timeLeft.Value, String.Empty, false);
			}
		}
	}
}
