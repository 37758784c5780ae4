using com.torvinex.pangolin.model;

/// <summary>
/// Makes the save of a brand-new player and removes a player's saved data.
/// </summary>
public static class NewPlayerUtil
{
	public static UserProfileTO CreateFreshProfileTo(GameConfigHandler config)
	{
		throw new System.NotImplementedException();
	}

	public static void DeleteProfile(bool restart)
	{
		throw new System.NotImplementedException();
	}

	public static void DeleteProfileData()
	{
		throw new System.NotImplementedException();
	}
}
