/*
 * Event payload carrying the text for a help text request.
 */
namespace com.torvinex.pangolin.events
{
	public struct HelpTextRequest
	{
		public string text;
	}
}
