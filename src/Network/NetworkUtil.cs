using com.torvinex.network;

namespace Network
{
	public static class NetworkUtil
	{
		/// <summary>
		/// A command is finished once its call has finished or been cancelled.
		/// </summary>
		public static bool IsFinished(IAuditCommand command)
		{
			if (command == null || command.CallStatus == null)
			{
				return false;
			}
			NetworkCallStatus status = command.CallStatus.Status;
			return status == NetworkCallStatus.FINISHED || status == NetworkCallStatus.CANCELLED;
		}
	}
}
