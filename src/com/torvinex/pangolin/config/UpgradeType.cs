namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// A vehicle or drone upgrade slot.
	/// </summary>
	public enum UpgradeType
	{
		ARMOR,
		DOUBLEFIRE,
		MAGNET,
		MAIN_WEAPON_1,
		MAIN_WEAPON_2,
		NITRO,
		REPAIR,
		SCORE,
		SIDE_WEAPON_1,
		SIDE_WEAPON_2,
		SIDE_WEAPON_3,
		SPECIAL_WEAPON
	}
}
