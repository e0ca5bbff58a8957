/*
 * First-time avatar picker, set up like SelectAvatarDialog but in FTUE mode and with its
 * EventQueue public. Closing disposes the interface after the base close, and the back button is
 * posted to the queue as a close click.
 */
using System.Collections.Generic;
using Lime;
using ProtoBuf;
using Match.Avatars.SelectAvatarDialog.Events;
using Match.BuildYourIsland;

namespace Match.Avatars.SelectAvatarDialog
{
    public class SelectAvatarFTUEDialog : AsyncDialog
    {
        public readonly EventQueue EventQueue;
        private UserInterface userInterface;
        private AvatarLibrary avatarLibrary;
        
        public SelectAvatarFTUEDialog() : base("Shell/SelectAvatarDialogFTUE", "Show", Layer.Dialog)
        {
            EventQueue = new EventQueue();
            StartLoading();
        }

        protected override IEnumerator<object> InitializeTask()
        {
            avatarLibrary = new AvatarLibrary(The.Config.AvatarsConfig);
            userInterface = new UserInterface(true, Root, avatarLibrary, EventQueue, IsPortrait);
            // Every FTUE element is forced to seen before the controller is created. The
            // application data is saved before the controller task starts.
            userInterface.AvatarsGroup.MarkElementsAsSeen(true);
            var userInterfaceController = new UserInterfaceController(avatarLibrary, true, this, userInterface, EventQueue);
            The.ApplicationData.Save();
            Root.Tasks.Add(userInterfaceController.Run);
            yield break;
        }

        public override void Close(string animation)
        {
            base.Close(animation);
            userInterface.Dispose();
        }

        protected override bool HandleAndroidBackButton()
        {
            EventQueue.Enqueue(BasicEventInstanced<ButtonCloseClicked>.Instance);
            return base.HandleAndroidBackButton();
        }
    }
}
