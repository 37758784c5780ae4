using com.torvinex.pangolin.model;
using raksha;

namespace com.torvinex.pangolin.commands
{
	/// <summary>
	/// Sends the profile with the device's stored cinta.
	/// </summary>
	public class UpdateProfileAudit : ProtoItem
	{
		public string deviceCinta;
		public UserProfileTO userProfile;
	}
}
