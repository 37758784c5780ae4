using System;
using com.torvinex.rpc;

/// <summary>
/// The developers' login dialog: picks the server environment and the login to use.
/// </summary>
public class DevLoginDialog : BaseDialog
{
	public static void Show(LoginManager loginManager)
	{
		throw new NotImplementedException();
	}
}
