/*
 * Shows the VIP account infographics dialog from the event's folder and loads it asynchronously.
 * The constructor starts loading, and InitializeTask then fills in the avatar, boost percent,
 * extra lives count and offer duration from the event and its config. While the dialog is shown, a
 * task holds a LockingFrame.
 */
using System.Collections.Generic;
using Lime;
using Match.Avatars;
using Match.ScreensAndDialogs.SceneElements;

namespace Match.Events.VIPAccount
{
    public class InfographicsDialog : AsyncDialog
    {
        private VIPAccountEvent @event;
        private System.TimeSpan? customDuration;

        public InfographicsDialog(VIPAccountEvent @event, System.TimeSpan? customDuration = null) : base($"{@event.GetFolderPath()}/InfographicsDialog", "Show", Layer.Dialog, false, DataTracking.PurchaseLocation.None)
        {
            this.@event = @event;
            this.customDuration = customDuration;
            StartLoading();
        }

        protected override IEnumerator<object> InitializeTask()
        {
            AvatarElement.Create(
                root: Root["AvatarGroup"]).SetAvatarElement(AvatarLibraryHelper.VipAccountAvatarElementData);

            Root.Find<RichText>("BoostPercent").SetLocalizeArguments(new[]
            {
                @event.Config.ResourceBoostPercent.Localize("N0")
            });

            Root.Find<RichText>("BuildIcon/LivesCount/LivesCount").SetLocalizeArguments(new[]
            {
                @event.Config.ExtraLives.Localize("N0")
            });

            // A custom duration overrides the IAP event's days and is truncated, so 2.9 days shows
            // as 2.
            var availableDays = customDuration != null ? (int)customDuration.Value.TotalDays : @event.IAPEvent.AvailableDays;
            ((IText)Root["DescriptionText"]).SetLocalizeArguments(new[]
            {
                availableDays.ToString()
            });

            Root["BtnOk"].Clicked += Close;

            Root.Tasks.Add(LockWhileShowingTask);
            yield break;
        }

        protected override bool HandleAndroidBackButton()
        {
            Close();
            // Closes first, then still returns the base handler's result.
            return base.HandleAndroidBackButton();
        }

        IEnumerator<object> LockWhileShowingTask()
        {
            // The lock stays held while the task waits on the yielded Root and is released when
            // the using block exits.
            using (new LockingFrame())
            {
                yield return Root;
            }
        }
    }
}
