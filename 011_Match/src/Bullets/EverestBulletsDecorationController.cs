/*
 * Bullet decoration controller whose only decoration is an FBAvatarBulletsDecoration.
 */
namespace Match.Bullets;

public class EverestBulletsDecorationController : BulletsDecorationController
{
    public EverestBulletsDecorationController()
    {
        AddDecoration(new FBAvatarBulletsDecoration());
    }
}
