/*
 * Extension helpers over Lime types: stopping and counting tasks, snapping an animation to its
 * current frame, and preparing renderer state for custom drawing. They also hook callbacks into a
 * widget's rendering and hit-test points and the mouse against widgets. OnRenderedPresenter and
 * PrepareRendererState work together, so a render callback always draws in the widget's local
 * space.
 */
using System;
using Lime;

namespace Match
{
    public static class MigrationExtension
    {
        public const int PleaseConvertSceneToTanWithoutChangingFramesAndRemoveMe = 2;

        public static void StopTasks(this TaskList tl)
        {
            tl.Stop();
        }

        public static bool HasTasks(this TaskList tl)
        {
            return tl.Count > 0;
        }

        public static void StopTask(this TaskList tl, Task task)
        {
            // Stops only the entries equal to the given task, leaving the rest of the list
            // running.
            tl.Stop(t => t == task);
        }

        public static void ApplyAnimators(this Animation animation, bool executeTriggersAtCurrentTime)
        {
            animation.Load();
            // Passing Time as both bounds applies animator values for the current frame only. The
            // flag decides whether triggers at exactly that time also run. Load comes first so the
            // animators are available.
            animation.AnimationEngine.ApplyAnimatorsAndExecuteTriggers(animation, animation.Time, animation.Time, executeTriggersAtCurrentTime);
        }

        public static void PrepareRendererState(this Widget widget)
        {
            // Copies the widget's world transform, blending and shader into the renderer. Any
            // drawing after this call uses coordinates from the widget's origin.
            RendererWrapper.Current.Transform1 = widget.LocalToWorldTransform;
            RendererWrapper.Current.Blending = widget.GlobalBlending;
            RendererWrapper.Current.Shader = widget.GlobalShader;
        }

        public class OnRenderedPresenter : CustomPresenter<Widget>
        {
            public readonly Action Action;

            public OnRenderedPresenter(Action action)
            {
                Action = action;
            }

            protected override void InternalRender(Widget widget)
            {
                widget.PrepareRendererState();
                Action();
            }
        }

        public static void AddEventOnRendered(this Widget widget, Action action)
        {
            // Each call pushes a new presenter, so one action added twice runs twice per render
            // and needs two removals.
            widget.CompoundPresenter.Push(new OnRenderedPresenter(action));
        }

        public static void RemoveEventOnRendered(this Widget widget, Action action)
        {
            // Matching uses delegate equality, so the exact delegate that was added must be
            // passed. Only the first match is removed.
            int i = widget.CompoundPresenter.FindIndex(p => p is OnRenderedPresenter onRenderedPresenter && onRenderedPresenter.Action == action);
            if (i >= 0)
            {
                widget.CompoundPresenter.RemoveAt(i);
            }
        }
        
        public static bool NewHitTest(this Node node, Vector2 point)
        {
            var foundNode = WidgetContext.Current.GetNodeByScreenPoint(point);
            // True when the topmost node hit at the point is this node or lies inside it, so an
            // overlapping widget on top makes it false.
            return foundNode != null && (foundNode == node || foundNode.DescendantOf(node));
        }
        
        public static Node GetNodeByScreenPoint(this WidgetContext context, Vector2 point)
        {
            var args = new HitTestArgs(point);
            // Hit testing starts from the current context's root and returns null when nothing is
            // hit.
            return context.Root.LocalHitTest(ref args) ? args.Node : null;
        }
        
        /// <summary>
        /// A hidden widget is never hovered. Bounding-rect widgets test the mouse against their
        /// local rectangle; at local (10,10) a 50×50 widget returns true. Contents widgets defer to
        /// an Image's own test or to any child widget, checked recursively. Skip never matches.
        /// </summary>
        public static bool IsMouseOverLegacy(this Widget widget)
        {
            if (!widget.GloballyVisible)
            {
                return false;
            }
            switch (widget.HitTestMethod)
            {
                case HitTestMethod.BoundingRect:
                    return new Rectangle(Vector2.Zero, widget.Size).Contains(widget.CalcMousePositionInWidgetSpace());
                
                case HitTestMethod.Contents:
                    if (widget is Image image)
                    {
                        return image.LocalHitTest(The.Window.Input.MousePosition);
                    }
                    for (int i = 0; i < widget.Nodes.Count; i++)
                    {
                        if (widget.Nodes[i] is Widget w && w.IsMouseOverLegacy())
                        {
                            return true;
                        }
                    }
                    return false;
                
                case HitTestMethod.Skip:
                    return false;
                
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        
        public static Vector2 CalcMousePositionInWidgetSpace(this Widget widget)
        {
            return widget.CalcPositionInWidgetSpace(The.Window.Input.MousePosition);
        }

        public static Vector2 CalcPositionInWidgetSpace(this Widget widget, Vector2 position)
        {
            Matrix32 m = widget.LocalToWorldTransform;
            // The inverse of the local-to-world transform maps a world-space point back into the
            // widget's local coordinates.
            m = m.CalcInversed();
            return m.TransformVector(position);
        }
    }
}
