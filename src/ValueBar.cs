using System;
using UnityEngine;

/// <summary>
/// A bar that shows a value read from a callback, coloured by a gradient index read from
/// another.
/// </summary>
public class ValueBar : MonoBehaviour
{
	private Func<float> valueGetter;
	private Func<int> gradientSetter;

	/// <summary>
	/// The fill shown, from 0 to 1, as the value callback last gave it.
	/// </summary>
	public float Value { get; private set; }

	/// <summary>
	/// The index of the colour gradient shown, as its callback last gave it.
	/// </summary>
	public int GradientIndex { get; private set; }

	/// <summary>
	/// The callback that gives the bar's fill, from 0 to 1.
	/// </summary>
	public void SetValueGetter(Func<float> getter)
	{
		this.valueGetter = getter;
	}

	/// <summary>
	/// The callback that gives the index of the bar's colour gradient.
	/// </summary>
	public void SetGradientSetter(Func<int> setter)
	{
		this.gradientSetter = setter;
	}

	/// <summary>
	/// Reads the callbacks each frame, so the bar follows the value it shows.
	/// </summary>
	private void Update()
	{
		if (this.valueGetter != null)
		{
			this.Value = Mathf.Clamp01(this.valueGetter());
		}
		if (this.gradientSetter != null)
		{
			this.GradientIndex = this.gradientSetter();
		}
	}
}
