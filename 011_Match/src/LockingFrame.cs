/*
 * Blocks input outside a temporary full-world widget for as long as a LockingFrame object lives,
 * and is meant for using blocks. The constructor adds the widget to a root, layer 99 by default,
 * and restricts input scope to it. Dispose lifts the restriction and removes the widget, so each
 * frame must be disposed exactly once to release input.
 */
using System;
using System.Runtime.CompilerServices;
using Lime;

namespace Match
{
    public class LockingFrameWidget : Widget
    {}

    public class LockingFrame : IDisposable
    {
        public const string Tag = "InputLocker";

        private readonly LockingFrameWidget lockingFrame;

        public LockingFrame([CallerMemberName] string memberName = "", [CallerLineNumber] int sourceLineNumber = 0) : this((Widget)The.World, memberName: memberName, sourceLineNumber: sourceLineNumber)
        { }

        public LockingFrame(Widget root, [CallerMemberName] string memberName = "", [CallerLineNumber] int sourceLineNumber = 0) : this(root, 99, memberName, sourceLineNumber)
        { }

        public LockingFrame(Widget root, int layer, [CallerMemberName] string memberName = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            // The Id carries the caller's member name and source line, which makes a lingering
            // lock traceable to its call site.
            lockingFrame = new LockingFrameWidget
            {
                Id = $"{Tag}_{memberName}:{sourceLineNumber}",
                Size = The.World.Size,
                Pivot = Vector2.Half,
                Position = The.World.CalcCenterInSpaceOf(root),
                Anchors = Anchors.LeftRightTopBottom,
                Layer = layer,
                Tag = Tag,
            };
            lockingFrame.PushToNode(root);
            lockingFrame.Input.RestrictScope();
        }

        public void Dispose()
        {
            // The scope is derestricted before the widget is disposed, so input handling is
            // released while the widget still exists.
            lockingFrame.Input.DerestrictScope();
            lockingFrame.UnlinkAndDispose();
        }
    }
}
