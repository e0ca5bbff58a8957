/*
 * Builds Everest map bullets. The controller walks the map for buttons named Bullet_1, Bullet_2
 * and so on. It wraps each one in an EverestBullet and hooks its Clicked event to BulletClicked.
 * Each bullet picks its look by comparing its index with the number of entries in the city's level
 * list.
 */
using System.Collections.Generic;
using TravelMatch.Types;
using Lime;

namespace Match.Bullets
{
    public class EverestBullet : Bullet
    {
        public EverestBullet(Button button, Widget placeholder, LevelIdentity levelIdentity, CityData cityData) :
            base(button, placeholder, levelIdentity, cityData, false)
        {
            var level = levelIdentity.Index;
            var levelsCount = cityData.Levels.Count;

            // With five entries in Levels, index 5 plays Current and is the only one wired to
            // click, indexes 0 to 4 play Normal, and index 6 or more plays Locked.
            if (level == levelsCount)
            {
                button["BulletGroup"].RunAnimation("Current");
                // The -1 passed here matches the -1 the controller gives to LevelIdentity.
                button.Clicked = () => Clicked?.Invoke(level, -1);
            }
            else if (level < cityData.Levels.Count)
                button["BulletGroup"].RunAnimation("Normal");
            else
                button["BulletGroup"].RunAnimation("Locked");

            var numberWidget = button["Number"] as RichText;
            numberWidget.Text = (level + 1).ToString();
            numberWidget.RescaleToFitWidth(0);
        }
    }

    public class EverestBulletsController : MapBulletsController
    {
        public override BulletsDecorationController Decorations { get; } = new EverestBulletsDecorationController();

        protected override bool ShouldRunJumpAnimation => false;

        protected override IEnumerator<object> CreateBulletsInternalTask()
        {
            for (var level = 0; level < levels.Count; level++)
            {
                // Button names are 1-based. The first missing button ends the loop, so later
                // levels get no bullet even if their buttons exist.
                var button = Map.Root.TryFind<Button>("Bullet_" + (level + 1).ToString());
                if (button == null)
                {
                    Logger.Write(LogLevel.Warning, "(Everest) Bullet for level {0} not found.",
                        level + 1);
                    break;
                }

                var levelIdentity =
                    new LevelIdentity(City, level, -1);
                var bullet = new EverestBullet(button, null, levelIdentity, CityData);
                bullet.Clicked += BulletClicked;
                Bullets.Add(bullet);
            }

            yield break;
        }
    }
}
