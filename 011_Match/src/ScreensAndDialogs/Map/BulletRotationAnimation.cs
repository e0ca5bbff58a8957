/*
 * Plays a named animation on one bullet's button while scaling it in and out. While the task runs,
 * the Running flag makes repeated Run calls do nothing. If the button has a ViewCullerComponent,
 * culling freezing is lifted for the animation and restored afterwards.
 */
using System.Collections.Generic;
using Lime;
using Match.Bullets;
using TravelMatch.Types;

namespace Match.ScreensAndDialogs.Map;

public class BulletRotationAnimation
{
    public bool Running;
    private readonly TaskList taskList;
    private readonly Bullet bullet;
    private readonly ViewCullerComponent culler;
    private readonly string animationName;

    public BulletRotationAnimation(TaskList taskList, Bullet bullet, string animationName)
    {
        this.taskList = taskList;
        this.bullet = bullet;
        this.animationName = animationName;
        // The culler is optional; when it is absent, freezing is left untouched.
        bullet.Button.Components.TryGet(out culler);
    }

    public void Run()
    {
        if (Running)
            return;

        taskList.Add(RotationTask);
    }

    private IEnumerator<object> RotationTask()
    {
        Running = true;
        var button = bullet.Button;

        if (culler is not null)
        {
            culler.FreezeCulled = false;
            button.Frozen = false;
        }
        button["BulletGroup"].TryRunAnimation(animationName);
        // The task stays here until the 0.6/1.3 scale pulse finishes, and only then clears
        // Running.
        yield return button.ScaleInOut(0.6f, 1.3f);

        if (culler is not null)
            culler.FreezeCulled = true;

        Running = false;
    }
}
