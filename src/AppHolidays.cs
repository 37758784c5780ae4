using System;
using com.torvinex.eventbus;
using com.torvinex.pangolin.events;
using UnityEngine;

/// <summary>
/// App's sibling component that follows the holiday events: holiday mode and reward claims.
/// </summary>
public class AppHolidays : MonoBehaviour
{
	private EventBus bus;
	private IPangolinCoroutineRunner runner;

	/// <summary>
	/// Follows the bus's holiday mode requests; the menus start out of holiday mode.
	/// </summary>
	public void Init(EventBus bus, IPangolinCoroutineRunner runner)
	{
		this.bus = bus;
		this.runner = runner;
		this.bus.AddListener<SetHolidayMode>(this.OnSetHolidayMode, this.gameObject);
	}

	private void OnSetHolidayMode(SetHolidayMode e)
	{
		this.InHolidayMode = e.inHolidayMode;
	}

	/// <summary>
	/// True while the menus show the holiday event (its shop, currencies and menu).
	/// </summary>
	public bool InHolidayMode { get; private set; }

	/// <summary>
	/// Queues the claim of a finished holiday's rewards, once.
	/// </summary>
	public void TryEnqueueClaimRewardTask()
	{
		throw new NotImplementedException();
	}
}
