/*
 * Asks whether to throw away avatar edits. BtnClose sets ShouldDiscard before closing.
 * BtnContinueEditing and the Android back button close without setting it, so ShouldDiscard keeps
 * its value for the caller to read afterwards.
 */
using System.Collections.Generic;
using Lime;
using Match.Components;

namespace Match.Avatars.SelectAvatarDialog
{
    public class DiscardChangesDialog : AsyncDialog
    {
        public bool ShouldDiscard;

        public DiscardChangesDialog() : base("Shell/DiscardAvatarChangesDialog", "Show", Layer.Dialog)
        {
            StartLoading();
        }

        protected override IEnumerator<object> InitializeTask()
        {
            Root["BtnClose"].Clicked += () =>
            {
                ShouldDiscard = true;
                Close();
            };
            
            Root["BtnContinueEditing"].Clicked += Close;

            yield break;
        }

        protected override bool HandleAndroidBackButton()
        {
            Close();
            return base.HandleAndroidBackButton();
        }
    }
}
