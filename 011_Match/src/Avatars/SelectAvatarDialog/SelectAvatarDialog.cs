/*
 * The regular avatar picker dialog. The event queue is created before loading starts.
 * InitializeTask builds a new library, the non-FTUE user interface and its controller, whose Run
 * is added as a task on the dialog root. Closing disposes the interface after the base close.
 */
using System.Collections.Generic;
using Lime;
using ProtoBuf;
using Match.Avatars.SelectAvatarDialog.Events;
using Match.BuildYourIsland;

namespace Match.Avatars.SelectAvatarDialog
{
    public class SelectAvatarDialog : AsyncDialog
    {
        private readonly EventQueue eventQueue;
        private UserInterface userInterface;
        private AvatarLibrary avatarLibrary;

        public SelectAvatarDialog() : base("Shell/SelectAvatarDialog", "Show", Layer.Dialog)
        {
            eventQueue = new EventQueue();
            StartLoading();
        }

        protected override void OnOrientationChanged()
        {
            base.OnOrientationChanged();
            // Orientation changes are passed to the controller through the queue rather than
            // handled here.
            eventQueue.Enqueue(new OrientationChanged());
        }

        protected override IEnumerator<object> InitializeTask()
        {
            avatarLibrary = new AvatarLibrary(The.Config.AvatarsConfig);
            userInterface = new UserInterface(false, Root, avatarLibrary, eventQueue, IsPortrait);
            var userInterfaceController = new UserInterfaceController(avatarLibrary, false, this, userInterface, eventQueue);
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
            // The back button is posted as a ButtonCloseClicked event, so the controller handles
            // it like a close click.
            eventQueue.Enqueue(BasicEventInstanced<ButtonCloseClicked>.Instance);
            return base.HandleAndroidBackButton();
        }
    }
}
