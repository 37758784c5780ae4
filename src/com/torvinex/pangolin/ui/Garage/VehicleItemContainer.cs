using com.torvinex.pangolin.config;
using com.torvinex.pangolin.model;
using UnityEngine;
using UnityEngine.UI;

namespace com.torvinex.pangolin.ui.Garage
{
	/// <summary>
	/// One page of the vehicle carousel: a vehicle, owned or not. A vehicle not owned shows its
	/// price and unlocks with its button; an owned one is selected with its button and marks
	/// whether it is the current vehicle.
	/// </summary>
	public class VehicleItemContainer : MonoBehaviour
	{
		public VehicleDisplayUI VehicleDisplay;
		public ButtonSymbol UnlockButton;
		public ResourceSymbol UnlockCost;
		public ButtonSymbol SelectButton;
		public GameObject SelectedRoot;

		private IPlayerGarage garage;

		public VehicleTemplate Vehicle { get; private set; }
		public VehicleProfileTO Profile { get; private set; }

		/// <summary>
		/// Shows a vehicle the player does not own.
		/// </summary>
		public void Init(VehicleTemplate vehicle, IPlayerGarage garage)
		{
			this.garage = garage;
			Vehicle = vehicle;
			Profile = null;

			StartCoroutine(VehicleDisplay.SetAsync(vehicle, null, vehicle.defaultSkin, vehicle.defaultLivery));

			UnlockButton.gameObject.SetActive(true);
			UnlockButton.SetOnClick(Unlock);
			bool hasCost = vehicle.unlockCost != null;
			UnlockCost.gameObject.SetActive(hasCost);
			if (hasCost)
			{
				UnlockCost.Set(vehicle.unlockCost.type, vehicle.unlockCost.amount, 0, 0);
			}
			SelectButton.gameObject.SetActive(false);
			SelectedRoot.SetActive(false);
		}

		/// <summary>
		/// Shows one of the player's vehicles.
		/// </summary>
		public void Init(VehicleProfileTO vehicle, IPlayerGarage garage)
		{
			this.garage = garage;
			Profile = vehicle;
			Vehicle = VehicleUtil.GetVehicleTemplate(vehicle);

			SkinConfig paint = GameConfigHandler.Instance.Data.GetSkinConfigById(vehicle.CurrentSkin);
			VehicleBodyConfig body = VehicleUtil.GetVehicleBodyConfig(vehicle);
			StartCoroutine(VehicleDisplay.SetAsync(Vehicle, body, paint != null ? paint : Vehicle.defaultSkin, vehicle.CurrentLivery));

			UnlockButton.gameObject.SetActive(false);
			UnlockCost.gameObject.SetActive(false);
			SelectButton.SetOnClick(Select);
			RefreshSelection();
		}

		/// <summary>
		/// Shows the select button, or the selected mark when this is the current vehicle.
		/// </summary>
		public void RefreshSelection()
		{
			if (Profile == null)
			{
				return;
			}
			bool selected = garage.CurrentVehicle == Profile;
			SelectButton.gameObject.SetActive(!selected);
			SelectedRoot.SetActive(selected);
		}

		/// <summary>
		/// Unlocks the vehicle; when currency is short the player is offered a purchase, after
		/// which the unlock is tried again.
		/// </summary>
		public void Unlock()
		{
			PlayerGarage.UnlockVehicleResult result = garage.UnlockVehicle(Vehicle);
			if (result == PlayerGarage.UnlockVehicleResult.Success)
			{
				Init(garage.GetVehicleTo(Vehicle), garage);
			}
			else if (result == PlayerGarage.UnlockVehicleResult.Error_CantAffordUnlock)
			{
				InsufficentFundsDialog.TryPromptPurchase(App.Instance.Profile.MainShop, Vehicle.unlockCost,
					() =>
					{
						if (this && garage.UnlockVehicle(Vehicle) == PlayerGarage.UnlockVehicleResult.Success)
						{
							Init(garage.GetVehicleTo(Vehicle), garage);
						}
					},
					null,
					ConfirmDialog.ShowCannotAffordWithoutGoToShopButton);
			}
		}

		/// <summary>
		/// Makes this vehicle the current one.
		/// </summary>
		public void Select()
		{
			garage.SetCurrentVehicle(Profile);
		}
	}
}
