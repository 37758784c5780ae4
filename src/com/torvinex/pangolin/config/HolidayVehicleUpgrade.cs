namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// An upgrade of a vehicle during a holiday.
	/// </summary>
	public class HolidayVehicleUpgrade
	{
		public UpgradeType upgradeType;
		public int level;
		public Resource cost;
	}
}
