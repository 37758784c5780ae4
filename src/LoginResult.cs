/// <summary>
/// Carries a login outcome code with optional clide and cinta strings. Only the Online factory
/// fills those strings; the shared static instances for the other codes keep null for both and are
/// single objects reused by every caller.
/// </summary>
public class LoginResult
{
	public enum Code
	{
		Unknown,
		Online,
		ShowDevLogin,
		NoConnection,
		OfflineMode,
		Mock
	}

	public Code code;

	public string clide;

	public string cinta;

	public static LoginResult NoConnection = new LoginResult(Code.NoConnection);

	public static LoginResult Mock = new LoginResult(Code.Mock);

	public static LoginResult OfflineMode = new LoginResult(Code.OfflineMode);

	public static LoginResult ShowDevLogin = new LoginResult(Code.ShowDevLogin);

	public LoginResult(Code code, string clide = null, string cinta = null)
	{
		this.code = code;
		this.clide = clide;
		this.cinta = cinta;
	}

	public static LoginResult Online(string clide, string cinta)
	{
		return new LoginResult(Code.Online, clide, cinta);
	}
}
