/*
 * Sets up a bullets decoration controller holding one FBAvatarBulletsDecoration.
 */
using Match.Bullets;

public class ReefBulletsDecorationController : BulletsDecorationController
{
	public ReefBulletsDecorationController()
	{
		AddDecoration(new FBAvatarBulletsDecoration());
	}
}
