/*
 * Holiday lifecycle states; Unknown is 0, which is the default value of an unset field.
 */
namespace com.torvinex.pangolin.model
{
	public enum HolidayState
	{
		Unknown = 0,
		Inactive,
		Visible,
		Registration,
		RegisteredAwaitingStart,
		RegistrationClosed,
		Running,
		CompleteProcessing,
		CompleteResults
	}
}
