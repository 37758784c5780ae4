namespace com.torvinex.pangolin.config
{
	/// <summary>
	/// The kind of a chest, as it decides how its rewards are shown.
	/// </summary>
	public enum ChestType
	{
		None,
		Gacha,
		IAP,
		Premium
	}
}
