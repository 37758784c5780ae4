// Stand-in for the DOTween library's Ease (DG.Tweening): the easing curves, numbered as DOTween
// numbers them (the engine serializes an Ease field as its number).
namespace DG.Tweening
{
	public enum Ease
	{
		Linear = 1,
		InQuad = 5,
		OutQuad = 6,
		InOutQuad = 7,
		InOutCubic = 10,
		InExpo = 17
	}
}
