// Stand-in for the maker's analytics library's AnalyticsLogger<TSettings> (com.torvinex.analytics):
// a logger made with its settings and, if given, a schema mapper.
namespace com.torvinex.analytics
{
	public abstract class AnalyticsLogger<TSettings> : AnalyticsLogger
	{
		protected TSettings Settings { get; private set; }

		protected IObjectSchemaMapper Mapper { get; private set; }

		/// <summary>Gives the logger its settings; Analytics.AddLogger calls it once.</summary>
		public void Setup(TSettings settings, IObjectSchemaMapper mapper)
		{
			Settings = settings;
			Mapper = mapper;
		}
	}
}
