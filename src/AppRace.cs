using com.torvinex.eventbus;
using UnityEngine;

/// <summary>
/// App's sibling component that starts and ends races; GameRunner is null outside a race.
/// </summary>
public class AppRace : MonoBehaviour
{
	private EventBus bus;
	private IPangolinCoroutineRunner runner;

	public GameRunner GameRunner { get; private set; }

	/// <summary>
	/// Takes the bus and coroutine runner that the races run with; no race runs until one starts.
	/// </summary>
	public void Init(EventBus bus, IPangolinCoroutineRunner runner)
	{
		this.bus = bus;
		this.runner = runner;
		this.GameRunner = null;
	}
}
