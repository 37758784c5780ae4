using System;

namespace com.torvinex.pangolin.Util
{
	/// <summary>
	/// Opens mail to player support.
	/// </summary>
	public static class MailHelper
	{
		/// <summary>
		/// Opens a mail to support about a suspended account.
		/// </summary>
		public static void SendAccountSuspensionEmail()
		{
			throw new NotImplementedException();
		}
	}
}
