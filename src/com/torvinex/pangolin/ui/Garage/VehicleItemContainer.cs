using System;
using com.torvinex.pangolin.config;
using com.torvinex.pangolin.model;
using UnityEngine;

namespace com.torvinex.pangolin.ui.Garage
{
	/// <summary>
	/// One page of the vehicle carousel: a vehicle, owned or not.
	/// </summary>
	public class VehicleItemContainer : MonoBehaviour
	{
		/// <summary>
		/// Shows a vehicle the player does not own.
		/// </summary>
		public void Init(VehicleTemplate vehicle, IPlayerGarage garage)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Shows one of the player's vehicles.
		/// </summary>
		public void Init(VehicleProfileTO vehicle, IPlayerGarage garage)
		{
			throw new NotImplementedException();
		}
	}
}
