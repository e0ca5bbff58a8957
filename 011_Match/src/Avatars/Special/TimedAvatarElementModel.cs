/*
 * Base for avatar elements that show a countdown. Subclasses supply GetTimeLeft. Setup runs the
 * base setup first and then builds the Timer show/hide animation. Only for unlocked elements, it
 * shows that animation at once, switches the ok-icon group animation, and adds a root task that
 * rewrites the Timer text on every task update.
 */
using System;
using System.Collections.Generic;
using Lime;
using Match.BuildYourIsland.Animations;
using Match.Avatars.SelectAvatarDialog;

namespace Match.Avatars.Special
{
    public abstract class TimedAvatarElementModel : AvatarElementModel
    {
        protected ShowHide timerShowHide;

        public abstract TimeSpan GetTimeLeft();

        public override void SetupAvatarElement(AvatarElement avatarElement, GameProgress progress)
        {
            base.SetupAvatarElement(avatarElement, progress);

            timerShowHide = new ShowHide(avatarElement.Root.Animations.Find("Timer"));

            if (IsUnlocked(progress))
            {
                timerShowHide.Show(true);
                avatarElement.Root["IcoOkDepthGroup"].RunAnimation("On", "TimerOff/On");
                var timerText = avatarElement.Root["Timer"] as IText;
                avatarElement.Root.Tasks.Add(UpdateTimerTask(timerText));
            }
        }

        public TimedAvatarElementModel(AvatarElementData data) : base(data)
        {
        }
        
        private IEnumerator<object> UpdateTimerTask(IText timer)
        {
            while (true)
            {
                var timeLeft = GetTimeLeft();
                // Negative time left is replaced by a zero span, so a passed deadline shows zero
                // instead of a negative time; for example, minus five seconds displays as zero.
                if (timeLeft.TotalSeconds < 0)
                {
                    timeLeft = default;
                }
                timer.SetLocalizeArguments(timeLeft.GetFormattedTime());
                yield return null;
            }
        }
    }
}
