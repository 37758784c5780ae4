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
}
