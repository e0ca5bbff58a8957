/*
 * Builds the usual decoration set: the avatar decoration, then the gold bullet decoration,
 * initialised in that order.
 */
namespace Match.Bullets
{
	public class CommonBulletsDecorationController : BulletsDecorationController
	{
		public CommonBulletsDecorationController()
		{
			AddDecoration(new FBAvatarBulletsDecoration());
			AddDecoration(new GoldBulletDecoration());
		}
	}
}
