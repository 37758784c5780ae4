using System;
using com.torvinex.eventbus;
using UnityEngine;

/// <summary>
/// App's sibling component that follows the holiday events: holiday mode and reward claims.
/// </summary>
public class AppHolidays : MonoBehaviour
{
	public void Init(EventBus bus, IPangolinCoroutineRunner runner)
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// True while the menus show the holiday event (its shop, currencies and menu).
	/// </summary>
	public bool InHolidayMode
	{
		get
		{
			throw new NotImplementedException();
		}
	}

	/// <summary>
	/// Queues the claim of a finished holiday's rewards, once.
	/// </summary>
	public void TryEnqueueClaimRewardTask()
	{
		throw new NotImplementedException();
	}
}
