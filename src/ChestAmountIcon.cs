using System;
using com.torvinex.pangolin.config;
using UnityEngine;

/// <summary>
/// A chest's icon with the value it holds.
/// </summary>
public class ChestAmountIcon : MonoBehaviour
{
	public void Setup(ChestTemplate chest)
	{
		throw new NotImplementedException();
	}
}
