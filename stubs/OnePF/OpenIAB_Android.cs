// Stand-in for the OpenIAB billing plugin's OpenIAB_Android (OnePF): the Android store names.
namespace OnePF
{
	public class OpenIAB_Android
	{
		public const string STORE_GOOGLE = "com.google.play";
	}
}
