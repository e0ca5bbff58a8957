/*
 * Animates an integer in a text widget from its old value to a new one, driven by the widget's
 * Updated event. Set either jumps through Reset or starts a roll through RollTo. Update then
 * interpolates each frame and ends the roll by calling Reset on the target. Every shown value goes
 * through ApplyValueToWidget, which formats it, optionally shrinks the font and raises
 * ValueChanged.
 */
namespace Match
{
    using System;
    using Lime;

    public class ScoreUpdater
    {
        /// <summary>
        /// Used only when LocalizationFormat is blank; it wraps the number formatted with N0.
        /// </summary>
        public string StyleFormat = "";
        /// <summary>
        /// Takes priority over StyleFormat whenever it is not null or whitespace.
        /// </summary>
        public string LocalizationFormat = "";
        private Widget textWidget;
        private int previousValue;
        private int targetValue;
        /// <summary>
        /// Stays 0, which turns shrinking off, unless the widget is a SimpleText or a RichText
        /// whose first node is a TextStyle.
        /// </summary>
        private int shrinkLimit;
        private float effectTime;
        private float effectDuration;
        private float initialFontSize;
        private float customDuration = -1; // if negative, duration is calculated
        public Action<int> ValueChanged;

        public Widget GetWidget()
        {
            return textWidget;
        }

        public bool Playing
        {
            // Always false after Reset, because the duration is 0 and the two values are equal.
            get { return effectTime < effectDuration && previousValue != targetValue; }
        }

        /// <summary>
        /// Holds the final target as soon as a roll starts, not the intermediate number on screen.
        /// </summary>
        public int Value { get; private set; }

        public ScoreUpdater(Lime.Widget w, int shrinkLimit = 0, Action<int> valueChanged = null)
        {
            ValueChanged = valueChanged;
            textWidget = w;
            textWidget.Updated += Update;
            if (w is SimpleText) {
                initialFontSize = (w as SimpleText).FontHeight;
                this.shrinkLimit = shrinkLimit;
            } else if (w is RichText && w.Nodes.Count > 0 && w.Nodes[0] is TextStyle) {
                initialFontSize = (w.Nodes[0] as TextStyle).Size;
                this.shrinkLimit = shrinkLimit;
            }
        }

        public void Set(int value, bool immediate = false, float duration = -1)
        {
            // The duration is stored even for immediate sets, and a later direct RollTo reuses it.
            this.customDuration = duration;
            if (immediate) {
                Reset(value);
            } else {
                RollTo(value);
            }
        }

        public void Reset(int value)
        {
            Value = value;
            previousValue = value;
            targetValue = value;
            effectTime = 0;
            effectDuration = 0;
            ApplyValueToWidget(value);
        }

        public void RollTo(int value)
        {
            // A roll to the current target is ignored. A new roll starts from the old target, not
            // from the number on screen. For example, if 0→100 is showing 40 and RollTo(50) is
            // called, the roll runs 100→50.
            if (value != targetValue) {
                Value = value;
                previousValue = targetValue;
                targetValue = value;
                effectTime = 0;
                var delta = Mathf.Abs(targetValue - previousValue);
                // A positive custom duration wins. Otherwise the duration is 0.05 per unit, capped
                // at 1 from a delta of 20: a delta of 10 gives 0.5, and a delta of 300 gives 1.
                effectDuration = (customDuration > 0) 
                    ? customDuration 
                    : (delta >= 20) ? 1 : (delta * 0.05f);
            }
        }

        private void Update(float delta)
        {
            if (Playing) {
                effectTime += delta;
                if (effectTime >= effectDuration) {
                    Reset(targetValue);
                } else {
                    // The progress fraction goes first in this Lerp, and the cast truncates. For
                    // 0→100 at half the duration, the widget shows 50.
                    var current = (int)Mathf.Lerp(effectTime / effectDuration, previousValue, targetValue);
                    ApplyValueToWidget(current);
                }
            }
        }

        private void ApplyValueToWidget(int value)
        {
            if (!(LocalizationFormat?.IsNullOrWhiteSpace() ?? true))
                textWidget.Text = LocalizationFormat.Localize(value);
            else if (StyleFormat.Length > 0)
                textWidget.Text = StyleFormat.Format(value.Localize("N0"));
            else
                textWidget.Text = value.Localize("N0");

            if (shrinkLimit > 0) {
                // Values at or above shrinkLimit use 80% of the starting font size; lower values
                // restore the full size.
                var newSize = value < shrinkLimit ? initialFontSize : initialFontSize * .8f;
                if (textWidget is SimpleText) {
                    (textWidget as SimpleText).FontHeight = newSize;
                } else if (textWidget is RichText) {
                    (textWidget.Nodes[0] as TextStyle).Size = newSize;
                }
            }
            ValueChanged.SafeInvoke(value);
        }

        /// <summary>
        /// Gives a wait predicate that holds while a roll is still playing.
        /// </summary>
        public WaitPredicate WaitPlaying() => Task.WaitWhile(() => Playing);
    }
}
