using com.torvinex.analytics;

namespace com.torvinex.pangolin
{
	/// <summary>
	/// Maps the game's analytics event objects to the schema of the Kinesis logger.
	/// </summary>
	public class PangolinObjectSchemaMapper : IObjectSchemaMapper
	{
		public PangolinObjectSchemaMapper()
		{
		}
	}
}
