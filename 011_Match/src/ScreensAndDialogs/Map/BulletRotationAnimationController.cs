#if !PLAYROOM

using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using TravelMatch.Types;

namespace Match.ScreensAndDialogs.Map;

public class BulletRotationAnimationController
{
    public bool IsRunning;
    private bool shouldStopOnNextIteration;
    private readonly object bulletsRotationTaskTag = new();

    private readonly Map map;

    private readonly Dictionary<int, BulletRotationAnimation> animations;
    private readonly Bullets.Bullet currentBullet;

    public BulletRotationAnimationController(Map map, int baseLevel)
    {
        this.map = map;

        animations = new Dictionary<int, BulletRotationAnimation>();
        currentBullet = map.BulletsController.CurrentBullet;
        var loadedBubbles = map.BulletsController.Bullets.GetRange(baseLevel, Math.Min(map.BulletsController.Bullets.Count - baseLevel, 10));

        foreach (var loadedBullet in loadedBubbles)
        {
            var levelIndex = loadedBullet.LevelIdentity.Index;
            bool notCompletedLevel = (levelIndex > currentBullet.LevelIdentity.Index);
            string animationName = string.Empty;

            if (notCompletedLevel)
                animationName = "AttentionSpin";
            else if (loadedBullet == currentBullet && !map.cityData.IsLevelCompleted(currentBullet.LevelIdentity.Index))
                animationName = "RotationWithAvatar";
            else
                animationName = "JustRotate";

            var animation = new BulletRotationAnimation(map.Root.Tasks, loadedBullet, animationName);
            animations.Add(levelIndex, animation);
        }
    }

    public void RunBulletAnimation(int bulletNumber, bool waitForCamera = true)
    {
        map.Root.Tasks.Add(MultipleBulletsAnimationTask(new[] { bulletNumber }, 0.75f, true, waitForCamera, 1), bulletsRotationTaskTag);
    }

    public void RunMultipleBulletsAnimation(IEnumerable<int> bulletNumbers)
    {
        // Can only run one repetition cycle at a time.
        if (IsRunning)
            return;
        map.Root.Tasks.Add(MultipleBulletsAnimationTask(bulletNumbers), bulletsRotationTaskTag);
    }

    public void StopRepetitions()
    {
        map.Root.Tasks.StopByTag(bulletsRotationTaskTag);
        IsRunning = false;

        if (!currentBullet.IsLockedByKb
            && !map.cityData.IsLevelCompleted(currentBullet.LevelIdentity.Index))
        {
            currentBullet.Button["BulletGroup"].SwitchAnimation("Current");
        }
    }

    private IEnumerator<object> MultipleBulletsAnimationTask(IEnumerable<int> bulletNumbers, float delay = 0.75f, bool ignoreAlreadyRotating = true, bool waitForCamera = true, int repetitions = 3)
    {
        IsRunning = true;
        if (waitForCamera)
            yield return Task.WaitWhile(() => map.IsCameraFlyingToViewTarget);

        while (repetitions-- > 0)
        {
            var task = map.Root.Tasks.Add(RepetitionTask(bulletNumbers, delay, ignoreAlreadyRotating));
            yield return task.WaitTask();
        }

        IsRunning = false;
        if (!currentBullet.IsLockedByKb
            && !map.cityData.IsLevelCompleted(currentBullet.LevelIdentity.Index))
        {
            currentBullet.Button["BulletGroup"].SwitchAnimation("Current");
        }
    }

    private IEnumerator<object> RepetitionTask(IEnumerable<int> bulletNumbers, float delay, bool ignoreAlreadyRotating)
    {
        BulletRotationAnimation lastAnimation = null;
        foreach (var number in bulletNumbers)
        {
            if (!animations.ContainsKey(number))
                continue;

            var animation = animations[number];
            lastAnimation = animation;
            
            if (ignoreAlreadyRotating && animation.Running)
                continue;
            
            animation.Run();
            yield return 0.2f;
        }

        yield return Task.WaitWhile(() => lastAnimation?.Running ?? false);
        yield return delay;
    }
}

#endif
