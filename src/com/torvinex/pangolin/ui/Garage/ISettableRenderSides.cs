/*
 * Lets a garage view be told which render sides flags to use.
 */
namespace com.torvinex.pangolin.ui.Garage
{
	public interface ISettableRenderSides
	{
		void SetRenderSides(VehicleMeshFragments.RenderSidesFlags renderSidesFlags);
	}
}
