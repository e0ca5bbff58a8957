/*
 * Base class for passport pages. Each page deep-clones a named template from the controller's
 * PageTemplates widget, shows it and attaches a per-frame task that turns a press-and-release
 * along DragDirection into an OnDrag call. The Holder setter moves the clone into the widget that
 * displays it. GetScreenShot briefly detaches the clone to render it offscreen, then puts it back.
 * The virtual hooks default to no unclaimed rewards, no claiming and no action.
 */
namespace Match.Passport
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Lime;

    abstract class Page : IDisposable
    {
        protected Widget Root;
        protected PassportController Passport;
        private Widget holder;
        public Vector2 DragDirection;
        public Action OnDrag;

        /// <summary>
        /// Setting the holder first unlinks Root from any previous parent, so the page sits under
        /// one holder at a time; GetScreenShot uses this field to reattach the root afterwards.
        /// </summary>
        public Widget Holder
        {
            get { return holder; }
            set {
                holder = value;
                Root.Unlink();
                holder.AddNode(Root);
            }
        }

        public virtual int UnclaimedRewardCount
        {
            get { return 0; }
        }

        public virtual bool IsClaiming
        {
            get { return false; }
        }

        protected Page(PassportController passport, string widgetName)
        {
            this.Passport = passport;
            this.Root = passport.Root["PageTemplates"][widgetName].DeepCloneFast().AsWidget;

            this.Root.Visible = true;
            this.Root.Tasks.Add(this.DragTask());
            this.MarkButtonsAsDraggable();
        }

        void MarkButtonsAsDraggable()
        {
            foreach (var button in Root.Descendants.OfType<Button>())
            {
                button.Draggable = true;
            }
        }

        /// <summary>
        /// Runs every frame for the page's lifetime. A press counts only if it hits Root. On
        /// release the movement is scaled by DragDirection, and the result must have a positive sum
        /// and a length over 30. Example: with DragDirection (1,0), a press at x 100 and release at
        /// x 150 gives (50,0), so OnDrag fires. The same swipe with (-1,0) sums to -50 and is
        /// ignored.
        /// </summary>
        IEnumerator<object> DragTask()
        {
            var wasPressed = false;
            Vector2 startMousePosition = Vector2.Zero;
            while (true)
            {
                if (Root.Input.WasMousePressed() && Root.HitTest(Root.Input.MousePosition)) {
                    startMousePosition = Root.Input.MousePosition;
                    wasPressed = true;
                }

                if (wasPressed && Root.Input.WasMouseReleased()) {
                    var diff = (Root.Input.MousePosition - startMousePosition) * this.DragDirection;
                    if (diff.X + diff.Y > 0 && diff.Length > 30)
                        this.OnDrag.SafeInvoke();
                    wasPressed = false;
                }

                yield return null;
            }
        }

        public RenderTexture GetScreenShot()
        {
            this.Root.Unlink();

            var width = (int)this.Root.Width;
            var height = (int)this.Root.Height;

            var result = new RenderTexture(width, height, RenderTextureFormat.RGBA8);
            // Update(0) runs a pass with no elapsed time while Root is detached, just before it is
            // drawn into a texture of the root's size truncated to whole pixels.
            this.Root.Update(0);

            this.Root.RenderToTexture(result, new RenderChain());

            if (this.holder != null)
                this.holder.AddNode(this.Root);
            return result;
        }

        public void Unlink()
        {
            this.Root.Unlink();
        }

        public void Dispose()
        {
            this.Root.UnlinkAndDispose();
            this.Root.Visible = false;
        }

        public virtual void OrientationChanged()
        {
        }

        public virtual void RunClaimRewardAnimation(float speed, ClaimRewardCutScene cutScene)
        {
        }

        public virtual void ShowTutorialsIfNeccesary()
        {
        }
    }
}
