/*
 * Shows a labelled progress bar across the middle of the world, with input locked while it is
 * visible. The constructor creates the input lock and three widgets, a dark background, a green
 * bar and a caption, then sets progress to 0. Setting Progress scales the bar from its left edge.
 * Dispose fills the bar, then starts a short task that releases the lock, fades the widgets out
 * and removes them.
 */
using System;
using System.Collections.Generic;
using Lime;

namespace Match
{
    public class NamedProgressBar : IDisposable
    {
        private readonly string text;
        /// <summary>
        /// All three widgets share this layer, which sits below the lock's default layer 99.
        /// </summary>
        private readonly int layer = 34;
        private readonly LockingFrame lockingFrame;
        
        private readonly float backgroundXOffset = 30f;
        private readonly float frontBarXOffset = 40f;
        private readonly float frontBarHeight = 10f;
        private readonly float textHeight = 30f;
        
        private readonly Color4 backgroundColor = new Color4(0xFF5F3F17);
        private readonly Color4 frontBarColor = Color4.Green;

        private Node ProgressBarHolder => The.World;
        private Widget background;
        private Widget frontBar;
        private SimpleText simpleText;
        
        /// <summary>
        /// Makes repeated Dispose calls harmless, so only one fade task is ever started.
        /// </summary>
        private bool disposing;

        public NamedProgressBar(string text)
        {
            // The lock is taken first, so input is blocked before the bar appears.
            lockingFrame = new LockingFrame();
            this.text = text;
            CreateProgressBar();
            Progress = 0;
        }
        
        private void CreateProgressBar()
        {
            background = CreateBackground();
            frontBar = CreateFrontBar();
            simpleText = CreateText();
            
            ProgressBarHolder.PushNode(background);
            ProgressBarHolder.PushNode(frontBar);
            ProgressBarHolder.PushNode(simpleText);
        }

        private Widget CreateImage()
        {
            return new Image
            {
                Pivot = new Vector2(0, 0.5f),
                Layer = layer,
                Shader = ShaderId.Silhuette
            };
        }

        private SimpleText CreateText()
        {
            var simpleText = new SimpleText
            {
                Size = new Vector2(The.World.Size.X, textHeight),
                Text = text,
                TextColor = Color4.Black,
                Pivot = new Vector2(0, 1),
                Position =  new Vector2(backgroundXOffset, The.World.Size.Y / 2f - frontBarHeight),
                FontHeight = 35,
                Layer = layer
            };
            return simpleText;
        }

        private Widget CreateBackground()
        {
            var background = CreateImage();
            // The background spans the width minus 30 on each side and is 40 high, with its bottom
            // edge 10 below the centre. On a 1024-wide world it is 964 wide, starting at x 30.
            background.Size = new Vector2(The.World.Size.X - backgroundXOffset * 2f, textHeight + frontBarHeight);
            background.Color = backgroundColor;
            background.Opacity = 0.7f;
            background.Pivot = new Vector2(0, 1);
            background.Position = new Vector2(backgroundXOffset, The.World.Size.Y / 2f + frontBarHeight);
            return background;
        }
        
        private Widget CreateFrontBar()
        {
            var frontWidget = CreateImage();
            // The bar is inset 40 on each side, 944 wide on a 1024-wide world. Its vertical pivot
            // of 0.5 centres its 10-unit height on the screen middle, inside the background.
            frontWidget.Size = new Vector2(The.World.Size.X - frontBarXOffset * 2, frontBarHeight);
            frontWidget.Color = frontBarColor;
            frontWidget.Position = new Vector2(frontBarXOffset, The.World.Size.Y / 2);
            return frontWidget;
        }

        private float progress;
        public float Progress
        {
            get => progress;
            set
            {
                // Out-of-range values are clamped, so 1.5 draws a full bar and -1 an empty one.
                // Because the pivot's x is 0, scaling shrinks the bar toward its left edge.
                progress = value.Clamp(0, 1);
                frontBar.Scale = new Vector2(progress, 1);
            }
        }

        public void Dispose()
        {
            if (!disposing)
            {
                // Shows the bar full before the fade, whatever progress was reached.
                Progress = 1;
                The.World.Tasks.Add(FadeOutAndDispose);
                disposing = true;
            }
        }

        private IEnumerator<object> FadeOutAndDispose()
        {
            // Input is released at the start of the fade, not after the widgets are gone.
            lockingFrame.Dispose();
            for (float t = 0; t < 0.2f; t += Task.Current.Delta)
            {
                // Opacity falls linearly over 0.2 seconds of task time, so at t = 0.1 each widget
                // is at 0.5.
                background.Opacity = 1 - t / 0.2f;
                frontBar.Opacity = 1 - t / 0.2f;
                simpleText.Opacity = 1 - t / 0.2f;
                yield return null;
            }

            background.UnlinkAndDispose();
            frontBar.UnlinkAndDispose();
            simpleText.UnlinkAndDispose();
        }
    }
}
