/*
 * Shows a read-only description of a booster type: it hides the coin balance, picks the title and
 * bonus animations by type name, sets "Win" to "JustDescription" and closes on the yes button.
 */
using Lime;

namespace Match
{
    public class SimpleBoosterDescription : Dialog
    {
        public SimpleBoosterDescription(string type, int amount) : base("Shell/BoosterDescription", "Show")
        {
			((IText)Root["TitleGroup/Name"]).OverflowMode = TextOverflowMode.ShrinkToFit;
			((IText)Root["RewardDescription/Text"]).OverflowMode = TextOverflowMode.ShrinkToFit;
            Root["CoinsBalance"].Visible = false;
            Root["TitleGroup"].RunAnimation(type);
            Root["Bonuses"].RunAnimation(type);
            Root["Win"].RunAnimation($"JustDescription");
            Root["BtnYes"].Clicked = () => {
                Close();
            };
        }
    }
}
