/*
 * View-side tracker that is initialised with a GameSessionModel.
 */
namespace com.torvinex.pangolin.View
{
	public interface IEnvironmentTracker
	{
		void Init(GameSessionModel gameSessionModel);
	}
}
