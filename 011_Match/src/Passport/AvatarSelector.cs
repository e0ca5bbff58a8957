/*
 * Fills the passport's avatar library list with rows of avatar buttons, lets the player pick an
 * available avatar and shows a tip for a locked one. The constructor clones the templates, works
 * out how many avatars fit in a row and the offset that centres them, then builds the rows. It
 * then shows the panel and starts a task that waits until an avatar is saved or the player clicks
 * outside the panel without dragging. Closing hides the panel, calls onClose and lifts the input
 * restriction that showing set. A change of orientation rebuilds the rows for the new width.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.Avatars;

namespace Match.Passport
{
    class AvatarSelector : ListView
    {
        private Widget root;
        private Action onClose;
        /// <summary>
        /// Gap between neighbouring avatars, also added to each row's height.
        /// </summary>
        private const float AvatarMargin = 10;
        /// <summary>
        /// Half of the row width left over after fitting whole avatars, used to centre every row.
        /// </summary>
        private float lineOffset;

        private int maxAvatarsInLine;
        /// <summary>
        /// Every avatar widget built by SetupAvatars, so showing, hiding and rebuilding can animate
        /// them all.
        /// </summary>
        private List<Widget> avatarButtons = new List<Widget>();
        private Widget avatarPrototype;
        private Widget tipPrototype;
        private Widget currentTip;

        protected static WindowInput Input
        {
            get { return The.Window.Input; }
        }

        public AvatarSelector(Widget root, Action onClose)
            : base((root["AvatarLibrary"] as Frame)) 
        {
            this.root = root;
            this.onClose = onClose;

            SetupPrototypes();
            CalculateMargins();
            SetupAvatars();

            Show();

            root.Tasks.Add(TrackClosingTask());
        }

        /// <summary>
        /// Needs avatarPrototype, so it must run after SetupPrototypes. Example: a list 520 wide
        /// and an avatar 90 wide give a slot of 100, so 5 avatars fit, 20 is left over and
        /// lineOffset is 10.
        /// </summary>
        private void CalculateMargins()
        {
            float listViewWidth = root["AvatarLibrary"].Width;
            float avatarWidth = avatarPrototype.Width + AvatarMargin;
            maxAvatarsInLine = (int)(listViewWidth / avatarWidth);
            float overflow = listViewWidth - maxAvatarsInLine * avatarWidth;
            lineOffset = overflow / 2;
        }

        private void SetupPrototypes()
        {
            // The templates are cloned once here, and each tip and avatar is later cloned again
            // from these copies.
            tipPrototype = root["Tip"].DeepCloneFast().AsWidget;
            avatarPrototype = root["AvatarTemplate"].DeepCloneFast().AsWidget;
            avatarPrototype.Visible = true;
        }

        IEnumerator<object> TrackClosingTask()
        {
            // Checked once per frame; it ends when SetAvatar sets CanClose or when a click misses
            // the panel.
            while (!CanClose && !IsMissclick)
                yield return 0;

            Close();
        }

        bool IsMissclick
        {
            get
            {
                // A release outside the root's world-space bounds counts as a missed click only if
                // it did not end a drag, so a scroll that strays outside the panel does not close
                // it.
                if (Input.WasMouseReleased())
                    if (!root.CalcAABBInSpaceOf(The.World).Contains(Input.MousePosition))
                        return !IsDragging;

                return false;
            }
        }

        private void Close()
        {
            root.Tasks.Add(CloseTask());
        }

        IEnumerator<object> CloseTask()
        {
            // The Hide animation is started and the root is yielded before the input scope is
            // restored, so clicks stay confined to the panel until it is gone.
            Hide();
            root.RunAnimation("Hide");
            yield return root;
            root.Input.DerestrictScope();
        }

        private void SetupAvatars()
        {
            var availableAvatars = AvatarLibrary.AllAvatars;
            int index = 0;
            // This first frame is replaced when the first avatar is added. A row is added to the
            // list only when it is full, and the last partial row is added after the loop.
            Frame frame = new Frame();
            var avatars = availableAvatars.Where(avatar => avatar.CanBeDisplayed);
            foreach (var avatar in avatars)
            {
                if (index == maxAvatarsInLine)
                {
                    this.Add(frame);
                    index = 0;
                }

                if (index == 0)
                {
                    frame = new Frame();
                }

                Widget avatarWidget = avatarPrototype.DeepCloneFast().AsWidget;
                avatarWidget["Avatar"].Texture = avatar.Texture;
                // Positions are centres. Example: with width 90, lineOffset 10 and index 2, X is
                // 10 + 45 + 100 * 2 = 255.
                avatarWidget.Position = new Vector2(lineOffset + avatarWidget.Width / 2 + (avatarWidget.Width + AvatarMargin) * index, avatarWidget.Height / 2);
                var button = avatarWidget["Button"] as Button;
                var currentAvatar = avatar;
                button.Clicked = () => BtnAvatar_Clicked(currentAvatar, button);
                // The status animation is set to the avatar's tag on every frame, so it follows
                // any change to the tag.
                button.Updating += (float delta) => {
                    button["Status"].RunAnimation(currentAvatar.Tag);
                };
                frame.PushNode(avatarWidget);
                // Every avatar in the row sets the same height: the avatar height plus the margin.
                frame.Height = avatarWidget.Height + AvatarMargin;
                avatarButtons.Add(avatarWidget);
                index++;
            }
            if (index > 0)
                this.Add(frame);
        }

        private bool CanClose { get; set; }

        private void BtnAvatar_Clicked(Avatar avatar, Button button)
        {
            if (avatar.IsAvailable)
            {
                SetAvatar(avatar);
            }
            else
            {
                currentTip = tipPrototype.DeepCloneFast().AsWidget;
                root.PushNode(currentTip);

                // The tip is placed in root space, half a button height below the button's
                // position.
                Vector2 tipPosition = button.CalcPositionInSpaceOf(root) + button.Height / 2f * Vector2.Down;
                currentTip.Position = tipPosition;
                float tipPivot = 0;
                string animation = "Top";
                // If the tip's bottom edge would pass the bottom of the world, the pivot becomes
                // 1.75 and the Bottom animation is used, which moves the tip upward.
                if (currentTip.CalcPositionInSpaceOf(The.World).Y + currentTip.Height - The.World.Height > 0)
                {
                    tipPivot = 1.75f;
                    animation = "Bottom";
                }

                currentTip.Pivot = new Vector2(currentTip.Pivot.X, tipPivot);

                currentTip["BonusDescription"].RunAnimation(animation);

                currentTip["Description"].Text = avatar.Goal;

                currentTip.RunAnimation("Show");
                // The tip removes itself on the next mouse press, wherever it lands.
                currentTip.Tasks.Add(HideTipTask(currentTip));
            }
        }

        IEnumerator<object> HideTipTask(Widget tip)
        {
            while (!Input.WasMousePressed())
            {
                yield return null;
            }

            tip.RunAnimation("Hide");
            yield return tip;
            tip.UnlinkAndDispose();
        }

        /// <summary>
        /// The choice is saved first, and then CanClose lets TrackClosingTask close the selector on
        /// its next step.
        /// </summary>
        private void SetAvatar(Avatar avatar)
        {
            The.ApplicationData.UseCustomAvatar = true;
            The.ApplicationData.AvatarPath = avatar.Path;
            The.ApplicationData.Save();

            CanClose = true;
        }

        private void Show()
        {
            root.Layer = 28;
            root.RunAnimation("Show");

            foreach (var avatarButton in avatarButtons)
            {
                avatarButton.RunAnimation("Show");
            }

            CanClose = false;
            // Make sure clicking outside of Avatar Selector won't leave Passport
            root.Input.RestrictScope();
        }

        private void Hide()
        {
            // The layer is reset to 0 when hiding; Show raises it.
            root.Layer = 0;

            foreach (var avatarButton in avatarButtons)
            {
                avatarButton.RunAnimation("Hide");
            }

            onClose.SafeInvoke();
        }

        /// <summary>
        /// Empties the rows and the avatar list so that SetupAvatars can rebuild them from scratch.
        /// </summary>
        private void Clear()
        {
            base.Clear();
            avatarButtons.Clear();
        }

        /// <summary>
        /// Stops the open tip's hide task and plays its Hide animation, then rebuilds the rows for
        /// the new width and puts each rebuilt avatar straight into its Shown state.
        /// </summary>
        public void OrientaionChanged()
        {
            if (currentTip != null)
            {
                currentTip.Tasks.Clear();
                currentTip.RunAnimation("Hide");
            }

            Clear();
            CalculateMargins();
            SetupAvatars();
            foreach (var avatarButton in avatarButtons)
            {
                avatarButton.RunAnimation("Shown");
            }
        }
    }
}
