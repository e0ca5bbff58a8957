/*
 * Builds single-line text editors on SimpleText widgets and provides a presenter that fills a
 * widget's bounds with one colour and outlines them in another. Create can attach such a frame
 * presenter to the widget before wrapping it, so the frame and the edited text are drawn by the
 * same widget.
 */
using Lime;

namespace Match
{
    public static class EditorHelper
    {
        /// <summary>
        /// maxLength is passed on through the single-line editor's params; a framePresenter, if
        /// given, is added to the widget's presenters so the editor shows its frame.
        /// </summary>
        public static Editor Create(SimpleText widget, int maxLength = 100, IPresenter framePresenter = null)
        {
            // The presenter is added to the widget itself, so it stays attached after the editor
            // is created and draws whenever the widget renders.
            if (framePresenter != null)
                widget.CompoundPresenter.Add(framePresenter);
            var editorParams = new EditorParams {MaxLength = maxLength, MaxLines = 1};
            return new Editor(widget, editorParams, widget, null);
        }

        public class BorderedFramePresenter : CustomPresenter
        {
            private readonly Color4 innerColor;
            private readonly Color4 borderColor;

            public BorderedFramePresenter(Color4 innerColor, Color4 borderColor)
            {
                this.innerColor = innerColor;
                this.borderColor = borderColor;
            }

            public override void Render(Node node)
            {
                var widget = node.AsWidget;
                // Loads the widget's world transform, blending and shader into the renderer, so
                // both rectangles are drawn in local space from the origin to Size, with an
                // outline of thickness 1.
                widget.PrepareRendererState();
                RendererWrapper.Current.DrawRect(Vector2.Zero, widget.Size, innerColor);
                RendererWrapper.Current.DrawRectOutline(Vector2.Zero, widget.Size, borderColor, 1);
            }
        }

        private static void DecorateSimpleText(Widget widget)
        {
        }
    }
}
