/*
 * Decorates the bullets that lead to a time trial event's target level.
 * TimeTrialBulletsDecoration.Init checks that the event applies to this map. It then loads
 * TimeTrialBulletsIndications, which adds one indication frame per level from the current bullet
 * to the target. After that it loads TimeTrialBulletBox, which adds a reward button inside the
 * target bullet, a standalone gift box at its placeholder, or both. Once the player has seen the
 * event, a tagged map task repeats a highlight wave over the indications every three seconds,
 * ending with the box's attract animation, and HideDecorationsTask stops all tagged tasks and
 * hides and removes the pieces.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using Match.Events;
using TravelMatch.Types;
using Lime;

namespace Match.Bullets
{
    /// <summary>
    /// Owns the reward button on the time trial target level. It sits inside the level's bullet, as
    /// a gift box beside its map placeholder, or in both places.
    /// </summary>
    public class TimeTrialBulletBox
    {
        private readonly BulletsController bulletsController;
        private readonly Match.Events.TimeTrialEvent @event;
        private int targetLevel;

        public Button Box;
        public Bullet Bullet;

        public TimeTrialBulletBox(BulletsController bulletsController)
        {
            this.bulletsController = bulletsController;
            @event = The.EventManager.TimeTrialEvent;
            targetLevel = @event.GetTargetLevelIndex();
        }

        public IEnumerator<object> LoadTask()
        {
            var bullet = bulletsController.Bullets.ElementAtOrDefault(targetLevel);
            if (bullet != null)
                yield return CreateBulletBox(bullet);

            // Both branches can run. A target bullet that is hidden while the map hides
            // uncompleted bullets gets the bullet box and also a standalone box, and CreateBox
            // then hides the bullet's group until SwitchBoxToBullet is called.
            if (bullet == null || (bulletsController.HiddenGroup.Contains(bullet) && bulletsController.Map.AreUncompletedBulletsShouldBeHidden()))
                yield return CreateBox();
        }
        
        private IEnumerator<object> CreateBulletBox(Bullet bullet)
        {
            var currentLevel = bulletsController.CurrentBullet.LevelIdentity.Index;
            Bullet = bullet;
            var isBuildingRushActive = The.EventManager.BuildingRush.IsActive(The.Progress, bulletsController.City);
            var animation = "Def";

            // With target 7, current 7 plays Current and current 8 plays SlideDown, or the
            // BuildingRush variants while that event is active. Any other level plays Def.
            if (currentLevel == targetLevel)
                animation = isBuildingRushActive ? "BuildingRush" : "Current";
            else if (targetLevel + 1 == currentLevel)
                animation = isBuildingRushActive ? "BuildingRushSlide" : "SlideDown";

            var loader = new NodeAssetLoader<Frame>("Game/Bullets/Decorations/TimeTrialBox");
            yield return loader.LoadAsyncTask();

            bullet.Button["TimeTrialBtnGroup"].ReplaceContent(loader.Asset);
            bullet.Button["TimeTrialBtnGroup"].RunAnimation(animation);

            var button = bullet.Button["TimeTrialBtn"];
            button.Visible = true;
            button.Clicked += @event.ShowRewardInfoDialog;
            button.Layer = 2;
            
            bullet.Button["BulletIcon"].RunAnimation("Show");
        }

        private IEnumerator<object> CreateBox()
        {
            var loader = new NodeAssetLoader<Button>($"{@event.GetFolderPath()}/GiftBoxButton");
            var placeholder = bulletsController.Placeholders[$"Bullet_{targetLevel + 1}"];
            yield return loader.LoadAsyncTask();

            Box = loader.Asset;
            Box.InsertBefore(placeholder);
            Box.Id = "TimeTrialBox";
            Box.Pivot = 0.5f * Vector2.One;
            // Centred horizontally on the placeholder, 78 units above its centre on the Y axis.
            Box.Position = new Vector2(placeholder.Center.X, placeholder.Center.Y - 78);
            Box.Clicked += @event.ShowRewardInfoDialog;
            Box.HitTestTarget = true;
            // Stays hidden until the player has seen the event.
            Box.Visible = false;
            Box.Layer = 2;

            if (@event.IsPlayerHasSeenEvent())
            {
                Box.Visible = true;
                Box.RunAnimation("Idle", "Levitate");
            }
            
            if (Bullet != null)
                Bullet.Button["TimeTrialBtnGroup"].Visible = false;
        }

        public void RunAttractAnimation()
        {
            Box?.RunAnimation("Lights", "ShowLights");
            Bullet?.Button["BulletIcon"].RunAnimation("Idle", "Lights");
        }

        public IEnumerator<object> Hide(bool complete)
        {
            // When there is no bullet, the yield returns null. The box is hidden only after the
            // bullet icon animation finishes.
            yield return Bullet?.Button["BulletIcon"].RunAnimation(complete ? "Complete" : "Hide");
            if (Box != null)
                Box.Visible = false;
        }

        /// <summary>
        /// Requires Bullet to be set. The standalone box is disposed and the bullet's own reward
        /// group is shown instead.
        /// </summary>
        public void SwitchBoxToBullet()
        {
            Bullet.Button["TimeTrialBtnGroup"].Visible = true;
            Box?.UnlinkAndDispose();
            Box = null;
        }
    }

    public class TimeTrialBulletsDecoration : BulletsDecoration
    {
        /// <summary>
        /// The repeating loop and each wave share this tag, so StopByTag ends them together.
        /// </summary>
        private static readonly object animationsTaskTag = new object();
        
        private Match.ScreensAndDialogs.Map.Map map;
        private Match.Events.TimeTrialEvent @event;
        private TimeTrialBulletsIndications indications;
        private TimeTrialBulletBox box;

        public Widget Box => box?.Box;
        public Button Bullet => box?.Bullet?.Button;
        public List<Frame> Indications => indications.Frames;

        public override IEnumerator<object> Init(BulletsController bulletsController)
        {
            yield return base.Init(bulletsController);
            map = bulletsController.Map;
            @event = The.EventManager.TimeTrialEvent;
        
            // Exits when the event is neither active here nor meets its activation conditions, or
            // when this map is not the player's current city. After an early exit, indications and
            // box stay null.
            if (!@event.IsActiveAt(map.City) &&
                !@event.IsMetActivationConditions(out _, false) ||
                map.City != The.Progress.GetCurrentCity())
                yield break;

            indications = new TimeTrialBulletsIndications(bulletsController);
            yield return indications.LoadTask();

            box = new TimeTrialBulletBox(bulletsController);
            yield return box.LoadTask();

            if (@event.IsPlayerHasSeenEvent())
                StartDecorationAnimations();
        }

        public void StartDecorationAnimations()
        {
            map.Root.Tasks.Add(DecorationStartTask, animationsTaskTag);
        }

        private IEnumerator<object> DecorationStartTask()
        {
            // Each pass adds a new wave task and then waits 3 seconds, so a wave longer than that
            // overlaps the next one.
            while (true)
            {
                map.Root.Tasks.Add(indications.DecorationWaveTask(() =>
                {
                    // Runs when the wave reaches the last indication frame.
                    box.RunAttractAnimation();
                    map.BadgeManager.GetFirstBadgeOfType<TimeTrialEventBadge>()?.Root?.RunAnimation("Single", "Lights");
                }), animationsTaskTag);
                yield return 3f;
            }
        }

        public IEnumerator<object> HideDecorationsTask(bool complete)
        {
            map.Root.Tasks.StopByTag(animationsTaskTag);
            // The box hide animation starts before the bullet's hide is awaited, so both play
            // together. The box is disposed only after both finish.
            var boxAnimation = Box?.RunAnimation("Hide", "Hide");
            indications?.Hide();
            yield return box?.Hide(complete);
            yield return boxAnimation;
            Box?.UnlinkAndDispose();
        }

        public void SwitchBoxToBullet() => box.SwitchBoxToBullet();

        public void UnlockBullet(Button bullet)
        {
            // Matches only an indication frame whose direct parent is the given button.
            indications?.Frames.FirstOrDefault(i => i.Parent == bullet)?.RunAnimation("Shown");
        }

        public override void Dispose()
        { }
    }

    /// <summary>
    /// Places one indication frame per level, from the current level to the target level inclusive,
    /// and drives their highlight wave. Frames keeps them in level order.
    /// </summary>
    public class TimeTrialBulletsIndications
    {
        private readonly TimeTrialEvent @event;
        private readonly int currentLevel;
        private readonly int targetLevel;
        private readonly BulletsController bulletsController;

        public readonly List<Frame> Frames = new List<Frame>();

        public TimeTrialBulletsIndications(BulletsController bulletsController)
        {
            @event = The.EventManager.TimeTrialEvent;
            targetLevel = @event.GetTargetLevelIndex();
            currentLevel = bulletsController.CurrentBullet.LevelIdentity.Index;
            this.bulletsController = bulletsController;
        }

        public IEnumerator<object> LoadTask()
        {
            var decorationAssetPath = Path.Combine(@event.GetFolderPath(), "GreenLightDecoration");
            // Nothing is loaded when the player is already past the target. With current 3 and
            // target 5, three assets fill levels 3, 4 and 5.
            if (currentLevel > targetLevel)
                yield break;
            var pool = new NodeAssetPool<Frame>(decorationAssetPath, out var decorationPool, targetLevel - currentLevel + 1);

            yield return pool.LoadAsyncTask();
            for (var level = currentLevel; level < targetLevel + 1; level++)
            {
                var placeholder = bulletsController.Placeholders[$"Bullet_{level + 1}"];
                var bullet = bulletsController.Bullets.ElementAtOrDefault(level);
                var decoration = decorationPool.Dequeue();

                if (bullet != null)
                    InsertInBullet(bullet, decoration);
                else
                    InsertInMap(placeholder, decoration);

                if (@event.IsPlayerHasSeenEvent())
                    Frames.Last().RunAnimation("Shown");
            }
        }

        private void InsertInBullet(Bullet bullet, Widget decoration)
        {
            var placeholder = bullet.Button.Find<Frame>("TimeTrialDecoration");
            placeholder.ReplaceContent(decoration);
            placeholder.ContentsPath = null;
            
            // Keeps the culler from leaving this button frozen, so the inserted frame is not stuck
            // in a frozen state.
            if (bullet.Button.Components.TryGet<ViewCullerComponent>(out var comp))
            {
                comp.FreezeCulled = false;
                bullet.Button.Frozen = false;
            }

            Frames.Add(placeholder);
        }

        private void InsertInMap(Widget placeholder, Frame decoration)
        {
            decoration.InsertBefore(placeholder);
            decoration.Id = "TimeTrialIndication_" + placeholder.Id;
            if ((int)bulletsController.City >= (int)City.Dubai)
            {
                // Positions are based on the placeholder's bounds in its parent's space. Later
                // cities use a bottom-centre pivot, offset by the full bounds height along
                // Vector2.Down.
                var placeholderAabb = placeholder.CalcAABBInSpaceOf(placeholder.ParentWidget);
                decoration.Pivot = new Vector2(0.5f, 1);
                decoration.Position = placeholderAabb.Center + Vector2.Down * placeholderAabb.Size.Y;
                decoration.Scale = placeholder.Scale;
            }
            else
            {
                // Earlier cities offset by half the bounds height and scale to 70% of the
                // placeholder.
                var placeholderAabb = placeholder.CalcAABBInSpaceOf(placeholder.ParentWidget);
                decoration.Position = placeholderAabb.Center + Vector2.Down * placeholderAabb.Size.Y / 2;
                decoration.Scale = placeholder.Scale;
                decoration.Scale *= 0.7f;
            }

            Frames.Add(decoration);
        }

        /// <summary>
        /// Starts each frame's highlight in order and moves to the next frame when that animation
        /// passes its NextHere marker. The callback fires once, right after the last frame's
        /// animation starts, and never when Frames is empty.
        /// </summary>
        public IEnumerator<object> DecorationWaveTask(Action AfterLastIndicationAnimationCall)
        {
            var index = 0;
            while (index < Frames.Count)
            {
                var animation = Frames[index].RunAnimation("StartHighligh", "Highlight");

                if (index + 1 == Frames.Count)
                    AfterLastIndicationAnimationCall?.Invoke();

                yield return animation.WaitMarkerPass("NextHere");
                ++index;
            }
        }
        
        public void Hide()
        {
            foreach (var frame in Frames)
                frame.RunAnimation("Hide");
        }
    }
}
