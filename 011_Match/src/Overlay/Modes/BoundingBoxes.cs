/*
 * Outlines in red the widgets whose bounds define hit testing, walking the whole world tree once
 * per second from a coroutine that Update advances. Each pass adds the shared static presenter to
 * widgets that qualify and removes it from those that no longer do, so outlines follow runtime
 * changes to hit-test settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;

namespace Match.Overlay.Modes
{
    public class BoundingBoxes : OverlayMode
    {
        static readonly WidgetBoundsPresenter presenter = new WidgetBoundsPresenter(Color4.Red, 5.0f);

        /// <summary>
        /// Content hit testing on these exact types counts as testable content; the match uses
        /// GetType, so subclasses are not included.
        /// </summary>
        static readonly Type[] customContentHitTestTypes = new Type[]
        {
            typeof(Image),
            typeof(DistortionMesh),
            typeof(NineGrid),
            typeof(TiledImage)
        };

        Task updateTask;
        
        public BoundingBoxes() : base("BoundingBoxes")
        {
            updateTask = new Task(UpdateTask());
        }

        public override void Update(float delta)
        {
            updateTask.Advance(delta);
        }

        IEnumerator<object> UpdateTask()
        {
            for (;;)
            {
                ApplyPresenter(The.World);
                yield return 1f;
            }
        }
        
        void ApplyPresenter(Widget widget, bool parentHasContentTest = false)
        {
            var hasPresenter = false;
            var hasContentTest = false;
            // && binds tighter than ||, so Contents qualifies only for the listed types.
            var hasTestableContent = widget.HitTestMethod == HitTestMethod.BoundingRect ||
                                       widget.HitTestMethod == HitTestMethod.Contents && customContentHitTestTypes.Contains(widget.GetType());
            
            if (widget.HitTestTarget && hasTestableContent)
            {
                hasPresenter = true;
            }
            else if ((widget.HitTestTarget || parentHasContentTest) && widget.HitTestMethod == HitTestMethod.Contents)
            {
                // A Contents-tested widget whose type is not listed gets no outline itself, but
                // its direct children with testable content are outlined even when they are not
                // hit-test targets.
                hasContentTest = true;
            }
            else if (!widget.HitTestTarget && hasTestableContent && parentHasContentTest)
            {
                hasPresenter = true;                
            }

            if (hasPresenter)
            {
                // The Contains check keeps the shared presenter from stacking up over repeated
                // passes.
                if (!widget.CompoundPostPresenter.Contains(presenter))
                {
                    widget.CompoundPostPresenter.Add(presenter);
                }
            }
            else if (widget.CompoundPostPresenter.Contains(presenter))
            {
                widget.CompoundPostPresenter.Remove(presenter);
            }

            foreach (var n in widget.Nodes)
            {
                if(n is Widget w)
                    ApplyPresenter(w, hasContentTest);
            }
        }
    }
}
