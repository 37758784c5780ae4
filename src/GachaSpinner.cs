using System;
using com.torvinex.pangolin.config;
using UnityEngine;

/// <summary>
/// The spinner of a gacha shop item that shows what its chest can give.
/// </summary>
public class GachaSpinner : MonoBehaviour
{
	public void SetChest(ChestTemplate chest)
	{
		throw new NotImplementedException();
	}
}
