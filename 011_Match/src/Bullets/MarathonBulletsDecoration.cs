/*
 * Places marathon decorations on the map while the marathon is active at the controller's city.
 * Init loads one decoration asset per target level and puts each one either inside the level's
 * bullet or next to its map placeholder. It keeps them in Decorations, keyed by level index. It
 * then adds a map task that polls each frame until the marathon is over and its reward is no
 * longer being claimed, and then tells every decoration the event ended.
 */
using System.Collections.Generic;
using System.Linq;
using Match.Events;
using Match.ScreensAndDialogs.Map;
using Lime;

namespace Match.Bullets
{
    public class MarathonBulletsDecoration : BulletsDecoration
    {
        public readonly Dictionary<int, MarathonBulletDecoration> Decorations = new Dictionary<int, MarathonBulletDecoration>();
        private MarathonType marathonType;
        private string marathonName;
        private City city;

        public override IEnumerator<object> Init(BulletsController bulletsController)
        {
            yield return base.Init(bulletsController);
            var marathon = The.EventManager.Marathon;

            if (!marathon.IsActiveAt(bulletsController.City))
                yield break;
            var levels = The.EventManager.Marathon.GetMarathonTargets(The.Progress.MarathonType);

            if (levels.Length == 0)
                yield break;

            city = bulletsController.City;
            // The largest target value is used as the number of levels to decorate, starting at
            // MarathonStartLevel. With targets 3, 5 and 10, ten decorations are made.
            var levelAmountInChapter = levels.Max();
            marathonType = The.EventManager.Marathon.GetMarathonType();
            marathonName = "Marathon";

            if (marathonType == MarathonType.Long)
                marathonName = "Long" + marathonName;
            
            // The folder is Marathon or LongMarathon. The pool is filled with exactly as many
            // assets as the loop below dequeues.
            yield return new NodeAssetPool<Frame>("Game/Bullets/Decorations/" + marathonName, out var decorationAssets, levelAmountInChapter).LoadAsyncTask();
            
            var marathonStartLevel = The.Progress.MarathonStartLevel;
            for (var levelIdx = 0; levelIdx < levelAmountInChapter; levelIdx++)
            {
                var level = marathonStartLevel + levelIdx;
                var placeholder = bulletsController.Placeholders[$"Bullet_{level + 1}"];
                var bullet = bulletsController.Bullets.ElementAtOrDefault(level);
                var decorationAsset = decorationAssets.Dequeue();

                if (bullet != null)
                {
                    InsertInBullet(bullet, decorationAsset);
                    // Inside a bullet, the decoration is tracked through the bullet's own child
                    // frame named after the marathon, not through the pooled asset.
                    decorationAsset = bullet.Button[marathonName] as Frame;
                }
                else
                {
                    InsertInMap(placeholder, decorationAsset);
                }
                
                var decoration = CreateDecoration(level, decorationAsset, bullet);
                // Dictionary.Add throws if the same level is added twice.
                Decorations.Add(level, decoration);
            }
            bulletsController.Map.Root.Tasks.Add(MarathonEndedMonitoringTask());
        }

        public override void Dispose()
        { }

        private IEnumerator<object> MarathonEndedMonitoringTask()
        {
            var marathon = The.EventManager.Marathon;
            while (marathon.IsActiveAt(bulletsController.City) || marathon.IsMarathonRewardClaiming)
                yield return null;

            foreach (var (_, decoration) in Decorations)
                decoration.HandleEventEnded();
        }

        private MarathonBulletDecoration CreateDecoration(int level, Widget asset, Bullet bullet)
        {
            // True when the level has no bullet, or when its bullet is in the hidden group while
            // the map hides uncompleted bullets.
            var moveModel = bullet == null || (bulletsController.Map.AreUncompletedBulletsShouldBeHidden() && bulletsController.HiddenGroup.Contains(bullet));
            var decoration = marathonType == MarathonType.Long 
                ? new LongMarathonBulletDecoration(bulletsController, level, asset, moveModel) 
                : new MarathonBulletDecoration(bulletsController, level, asset, moveModel);
            
            decoration.Setup();

            return decoration;
        }

        private void InsertInMap(Widget placeholder, Widget decoration)
        {
            decoration.InsertBefore(placeholder);
            decoration.Id = "Marathon_" + placeholder.Id;
            if ((int)bulletsController.City >= (int)City.Dubai)
            {
                decoration.Pivot = new Vector2(0.5f, 1);
                decoration.Scale = placeholder.Scale;
                // Aligns the decoration's bottom-centre pivot with the same point of the
                // placeholder. With placeholder pivot (0.5, 0.5), size (100, 80) and position
                // (200, 300), the result is (200, 340).
                decoration.Position = placeholder.Position + (decoration.Pivot - placeholder.Pivot) * placeholder.Size;
            }
            else
            {
                // Earlier cities centre the decoration on the placeholder at 70% of its scale.
                decoration.Position = placeholder.Center;
                decoration.Pivot = new Vector2(0.5f, 0.7f);
                decoration.Scale = placeholder.Scale;
                decoration.Scale *= 0.7f;
            }
        }
        
        private void InsertInBullet(Bullet bullet, Widget decoration)
        {
            var placeholder = bullet.Button[marathonName];
            // The bullet's frame takes the pooled asset as its content, and its external contents
            // path is cleared.
            placeholder.ReplaceContent(decoration);
            placeholder.ContentsPath = null;
        }
    }
}
