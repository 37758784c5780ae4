using System;
using com.torvinex.pangolin.config;
using UnityEngine;

/// <summary>
/// A player buff's icon with the boost it gives.
/// </summary>
public class ResourceBoostSymbol : MonoBehaviour
{
	public void Set(PlayerBuffTemplate buff)
	{
		throw new NotImplementedException();
	}
}
