// Stand-in for the maker's shared library Timer (global): a countdown on the game clock
// (Time.time) that can be paused and resumed.
using UnityEngine;

public class Timer
{
	bool started;
	bool paused;
	float duration;
	float startTime;
	float pausedAt;

	/// <summary>Starts (or restarts) a countdown of the given seconds.</summary>
	public void Start(float duration)
	{
		this.duration = duration;
		this.startTime = Time.time;
		this.started = true;
		this.paused = false;
	}

	/// <summary>Stops the clock of a running countdown until Resume.</summary>
	public void Pause()
	{
		if (this.started && !this.paused)
		{
			this.paused = true;
			this.pausedAt = Time.time;
		}
	}

	public void Resume()
	{
		if (this.paused)
		{
			this.paused = false;
			this.startTime += Time.time - this.pausedAt;
		}
	}

	float Elapsed
	{
		get
		{
			if (!this.started) return 0f;
			return (this.paused ? this.pausedAt : Time.time) - this.startTime;
		}
	}

	/// <summary>Whether a started countdown has run its whole duration.</summary>
	public bool Finished
	{
		get { return this.started && this.Elapsed >= this.duration; }
	}

	/// <summary>From 0 at the start to 1 when finished; 0 before Start.</summary>
	public float GetCompletionPercentage()
	{
		if (!this.started) return 0f;
		if (this.duration <= 0f) return 1f;
		return Mathf.Clamp01(this.Elapsed / this.duration);
	}
}
