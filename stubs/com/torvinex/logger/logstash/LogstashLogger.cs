// Stand-in for the maker's logstash log sender (com.torvinex.logger.logstash): no logstash
// service is reached here, so no sender is created and Instance stays null.
namespace com.torvinex.logger.logstash
{
	public class LogstashLogger
	{
		/// <summary>The running sender, if one was created; none is here.</summary>
		public static LogstashLogger Instance { get; private set; }

		/// <summary>Sends the lines queued since the last call; the stand-in queues none.</summary>
		public void Service()
		{
		}
	}
}
