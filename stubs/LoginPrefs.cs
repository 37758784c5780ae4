// Stand-in for the maker's login library's LoginPrefs (global): how the next login starts.
public static class LoginPrefs
{
	public enum StartMode
	{
		FromMenu,
		Normal,
		NewLogin,
		TryCreateNew
	}

	public static StartMode Start { get; set; }
}
