/*
 * Card in a stack animation that can be marked as a clone and told when the animation completes.
 */
namespace com.torvinex.pangolin.ui
{
	public interface IStackAnimatedCard
	{
		void SetAsClone();
		void AnimationComplete();
	}
}
